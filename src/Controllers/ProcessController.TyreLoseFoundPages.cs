/*
 * Serves three statement-letter pages, one for tyre detach and one for tyre found under the
 * workshop menu, plus a checkpoint version of the detach page. Each action sets the session
 * timeout and the layout values in ViewBag, then checks the session role's menu list before
 * rendering. If the action's own name is in that list, the page renders. Otherwise a list with
 * more than one entry leads to another of the user's menu pages, and a shorter list leads to the
 * login page.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using RFID_TMS.Models;
using System.Net.Http.Headers;
using System.Net.Http;
using Dapper;
using Microsoft.AspNet.Identity;
using RFID_TMS.Models.Extensions;

namespace RFID_TMS.Controllers
{
  public partial class ProcessController : Controller
  {
    /// <summary>
    /// Workshop page for the tyre detach letter; its access key is the string "TyreLose".
    /// </summary>
    public ActionResult TyreLose()
    {

      // The timeout is reset to sessionTime on every request to this page.
      Session.Timeout = sessionTime;
      ViewBag.menu = "Workshop";
      ViewBag.submenu = "Statement Letter Tyre Detach";
      ViewBag.baseUrl = baseUrl;
      ViewBag.pathDir = pathDir;
      ViewBag.menu_icon = "workshop.png";
      ViewBag.User_Id = User.Identity.GetIdUser();
      var controller = "TyreLose";
      // A missing RoleId, as when no role was stored in the session, becomes the role "nothing",
      // and that role's menu list then decides access.
      var user_role = Session["RoleId"];
      var role = "";
      if (user_role != null)
      {
        role = user_role.ToString();
      }
      else
      {
        role = "nothing";
      }
      List<string> menu_name_src = getRoleMenu(role);
      // List<string>.Contains is an exact, case-sensitive match, so the stored menu name must
      // equal the action name exactly.
      bool result_controller = menu_name_src.Contains(controller);
      if (result_controller == true)
      {
        return View();
      }
      else
      {
        // An empty or one-item list sends the user to login; only a longer list gives a fallback
        // page.
        if (menu_name_src.Count > 1)
        {
          string measn = getOneMenuName(User.Identity.GetUserId());
          // The first part before '/' is the controller and the second is the action, so
          // "Process/TyreFound" redirects to the TyreFound action on Process.
          string[] fa = measn.Split('/');
          return RedirectToAction(fa[1], fa[0]);
        }
        else
        {
          return RedirectToAction("Login", "Account");
        }
      }
    }

    /// <summary>
    /// Uses the same gate as TyreLose, keyed on "TyreFound".
    /// </summary>
    public ActionResult TyreFound()
    {

            Session.Timeout = sessionTime;
      ViewBag.menu = "Workshop";
      ViewBag.submenu = "Statement Letter Tyre Found";
      ViewBag.baseUrl = baseUrl;
      ViewBag.pathDir = pathDir;
      ViewBag.menu_icon = "workshop.png";
      ViewBag.User_Id = User.Identity.GetIdUser();

      var controller = "TyreFound";
      var user_role = Session["RoleId"];
      var role = "";
      if (user_role != null)
      {
        role = user_role.ToString();
      }
      else
      {
        role = "nothing";
      }
      List<string> menu_name_src = getRoleMenu(role);
      bool result_controller = menu_name_src.Contains(controller);
      if (result_controller == true)
      {
        return View();
      }
      else
      {
        if (menu_name_src.Count > 1)
        {
          string measn = getOneMenuName(User.Identity.GetUserId());
          string[] fa = measn.Split('/');
          return RedirectToAction(fa[1], fa[0]);
        }
        else
        {
          return RedirectToAction("Login", "Account");
        }
      }
    }

        /// <summary>
        /// Has its own access key and checkpoint menu labels but shares the detach letter view.
        /// </summary>
        public ActionResult TyreLoseInCheckpoint()
        {
            Session.Timeout = sessionTime;
            ViewBag.menu = "Checkpoint";
            ViewBag.submenu = "Statement Letter Tyre Detach";
            ViewBag.baseUrl = baseUrl;
            ViewBag.pathDir = pathDir;
            ViewBag.menu_icon = "utility_w.png";
            ViewBag.User_Id = User.Identity.GetIdUser();

            var controller = "TyreLoseInCheckpoint";

            var user_role = Session["RoleId"];
            var role = "";
            if (user_role != null)
            {
                role = user_role.ToString();
            }
            else
            {
                role = "nothing";
            }
            List<string> menu_name_src = getRoleMenu(role);
            bool result_controller = menu_name_src.Contains(controller);
            if (result_controller == true)
            {
                // The view name is given because it differs from this action's name.
                return View("TyreLose");
            }
            else
            {
                if (menu_name_src.Count > 1)
                {
                    string measn = getOneMenuName(User.Identity.GetUserId());
                    string[] fa = measn.Split('/');
                    return RedirectToAction(fa[1], fa[0]);
                }
                else
                {
                    return RedirectToAction("Login", "Account");
                }
            }
        }
    }
}
