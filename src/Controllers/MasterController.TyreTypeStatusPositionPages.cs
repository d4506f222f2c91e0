/*
 * Three Master Data pages (tyre type, tyre status and position) share one access check: each
 * action refreshes the session timeout, fills the ViewBag values its layout reads, then asks
 * getRoleMenu for the menu names allowed to the session's role. If the page's own name is in that
 * list the view renders. Otherwise the user is sent to the page getOneMenuName picks for them, or
 * to login when the list holds one entry or none.
 */
using Microsoft.AspNet.Identity;
using RFID_TMS.Models.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace RFID_TMS.Controllers
{
    public partial class MasterController : Controller
    {
        public ActionResult TyreType()
        {
            // Resetting the timeout on each visit keeps the session's lifetime at sessionTime from
            // this request onward.
            Session.Timeout = sessionTime;
            ViewBag.menu = "Master Data";
            ViewBag.submenu = "Tyre Type";
            ViewBag.baseUrl = baseUrl;
            ViewBag.pathDir = pathDir;
            ViewBag.menu_icon = "masterdata_w.png";
            ViewBag.User_Id = User.Identity.GetIdUser();
            string currentAccessMenu = "TyreType";
            object idUserRole = Session["RoleId"];
            string userRole = "";
            if (idUserRole != null)
            {
                userRole = idUserRole.ToString();
            }
            else
            {
                // With no RoleId in session, the literal "nothing" is passed on as the role, so
                // the lookup still runs and its result decides the outcome.
                userRole = "nothing";
            }
            List<string> MenuList = getRoleMenu(userRole);
            bool isContains = MenuList.Contains(currentAccessMenu);

            // The match is an exact, case-sensitive string compare against "TyreType".
            if (isContains)
            {
                return View();
            }
            else
            {
                // Only a list with two or more entries leads to the redirect; a single-entry list
                // falls through to login just like an empty one.
                if (MenuList.Count > 1)
                {
                    string url = getOneMenuName(User.Identity.GetUserId());
                    // The returned path is read as controller then action, so "Master/Position"
                    // becomes RedirectToAction("Position", "Master").
                    string[] redirect = url.Split('/');
                    return RedirectToAction(redirect[1], redirect[0]);
                }
                else
                {
                    // Reached when the role has at most one menu entry, none of them this page.
                    return RedirectToAction("Login", "Account");
                }
            }
        }
        public ActionResult TyreStatus()
        {
            Session.Timeout = sessionTime;
            ViewBag.menu = "Master Data";
            ViewBag.submenu = "Tyre Status";
            ViewBag.baseUrl = baseUrl;
            ViewBag.pathDir = pathDir;
            ViewBag.menu_icon = "masterdata_w.png";
            ViewBag.User_Id = User.Identity.GetIdUser();
            string currentAccessMenu = "TyreStatus";
            object idUserRole = Session["RoleId"];
            string userRole = "";
            if (idUserRole != null)
            {
                userRole = idUserRole.ToString();
            }
            else
            {
                userRole = "nothing";
            }
            List<string> MenuList = getRoleMenu(userRole);
            // Same check as TyreType, keyed on "TyreStatus".
            bool isContains = MenuList.Contains(currentAccessMenu);

            if (isContains)
            {
                return View();
            }
            else
            {
                if (MenuList.Count > 1)
                {
                    string url = getOneMenuName(User.Identity.GetUserId());
                    string[] redirect = url.Split('/');
                    return RedirectToAction(redirect[1], redirect[0]);
                }
                else
                {
                    return RedirectToAction("Login", "Account");
                }
            }
        }
        public ActionResult Position()
        {
            Session.Timeout = sessionTime;
            ViewBag.menu = "Master Data";
            ViewBag.submenu = "Position";
            ViewBag.baseUrl = baseUrl;
            ViewBag.pathDir = pathDir;
            ViewBag.menu_icon = "masterdata_w.png";
            ViewBag.User_Id = User.Identity.GetIdUser();
            string currentAccessMenu = "Position";
            object idUserRole = Session["RoleId"];
            string userRole = "";
            if (idUserRole != null)
            {
                userRole = idUserRole.ToString();
            }
            else
            {
                userRole = "nothing";
            }
            List<string> MenuList = getRoleMenu(userRole);
            // Same check as TyreType, keyed on "Position".
            bool isContains = MenuList.Contains(currentAccessMenu);

            if (isContains)
            {
                return View();
            }
            else
            {
                if (MenuList.Count > 1)
                {
                    string url = getOneMenuName(User.Identity.GetUserId());
                    string[] redirect = url.Split('/');
                    return RedirectToAction(redirect[1], redirect[0]);
                }
                else
                {
                    return RedirectToAction("Login", "Account");
                }
            }
        }
    }
}
