/*
 * Serves three page actions, two under the Workshop menu and one under Store, and each runs the
 * same access check before rendering. Each action renews the session timeout, fills ViewBag with
 * menu labels, paths and the user id for the page layout, then asks getRoleMenu for the menu names
 * the session's role may open. If the action's own name is in that list, the view renders.
 * Otherwise, a list with more than one entry sends the user to the page getOneMenuName returns,
 * and any other list sends the user to login.
 */
using RFID_TMS.Models;
using RFID_TMS.Models.Extensions;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;
using Microsoft.AspNet.Identity;

using System;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Data.Entity;
using Newtonsoft.Json;
using Dapper;
using System.Web.UI;

namespace RFID_TMS.Controllers
{
    public partial class ProcessController : Controller
    {
        /// <summary>
        /// Opens the Workshop inbound page only when the role's menu list contains "Inbound".
        /// </summary>
        public ActionResult Inbound()
        {
            // Setting the timeout on each visit renews the session length, counted in minutes,
            // from this request.
            Session.Timeout = sessionTime;
            ViewBag.menu = "Workshop";
            ViewBag.submenu = "Inbound";
            ViewBag.baseUrl = baseUrl;
            ViewBag.pathDir = pathDir;
            ViewBag.menu_icon = "workshop.png";
            string Id = User.Identity.GetIdUser();
            ViewBag.User_Id = Id;

            string menuAccess = "Inbound";
            object sessionRole = Session["RoleId"];
            string roleId = "";
            if (sessionRole != null)
            {
                roleId = sessionRole.ToString();
            }
            else
            {
                // A missing RoleId becomes the literal "nothing", so getRoleMenu always receives a
                // string, and access then rests on whatever that name yields.
                roleId = "nothing";
            }
            List<string> menulist = getRoleMenu(roleId);
            bool result = menulist.Contains(menuAccess);

            if (result)
            {
                return View();
            }
            else
            {
                // Only a list with more than one entry earns a redirect to another page; a list of
                // exactly one entry, or an empty one, goes to login.
                if (menulist.Count > 1)
                {
                    string userId = User.Identity.GetUserId();
                    var menuName = getOneMenuName(userId);
                    // The menu name is read as "Controller/Action", so for "Home/Index" words[0]
                    // is "Home" and words[1] is "Index", giving RedirectToAction("Index", "Home").
                    string[] words = menuName.Split('/');
                    return RedirectToAction(words[1], words[0]);

                }
                else
                {
                    return RedirectToAction("Login", "Account");
                }
            }

        }

        /// <summary>
        /// Same check as Inbound under the Workshop menu, keyed on "Outbound".
        /// </summary>
        public ActionResult Outbound()
        {
            Session.Timeout = sessionTime;
            ViewBag.menu = "Workshop";
            ViewBag.submenu = "Outbound";
            ViewBag.baseUrl = baseUrl;
            ViewBag.pathDir = pathDir;
            ViewBag.menu_icon = "workshop.png";
            string Id = User.Identity.GetIdUser();
            ViewBag.User_Id = Id; 

            string menuAccess = "Outbound";
            object sessionRole = Session["RoleId"];
            string roleId = "";
            if (sessionRole != null)
            {
                roleId = sessionRole.ToString();
            }
            else
            {
                roleId = "nothing";
            }
            List<string> menulist = getRoleMenu(roleId);
            bool result = menulist.Contains(menuAccess);

            if (result)
            {
                return View();
            }
            else
            {
                if (menulist.Count > 1)
                {
                    string userId = User.Identity.GetUserId();
                    var menuName = getOneMenuName(userId);
                    string[] words = menuName.Split('/');
                    return RedirectToAction(words[1], words[0]);

                }
                else
                {
                    return RedirectToAction("Login", "Account");
                }
            }

        }

        /// <summary>
        /// Store-side outbound page: its submenu label is "Outbound" like the Workshop page, but
        /// access is checked against "OutboundInStore" and the icon differs.
        /// </summary>
        public ActionResult OutboundInStore()
        {
            Session.Timeout = sessionTime;
            ViewBag.menu = "Store";
            ViewBag.submenu = "Outbound";
            ViewBag.baseUrl = baseUrl;
            ViewBag.pathDir = pathDir;
            ViewBag.menu_icon = "utility_w.png";
            string Id = User.Identity.GetIdUser();
            ViewBag.User_Id = Id; 

            string menuAccess = "OutboundInStore";
            object sessionRole = Session["RoleId"];
            string roleId = "";
            if (sessionRole != null)
            {
                roleId = sessionRole.ToString();
            }
            else
            {
                roleId = "nothing";
            }
            List<string> menulist = getRoleMenu(roleId);
            bool result = menulist.Contains(menuAccess);

            if (result)
            {
                return View();
            }
            else
            {
                if (menulist.Count > 1)
                {
                    string userId = User.Identity.GetUserId();
                    var menuName = getOneMenuName(userId);
                    string[] words = menuName.Split('/');
                    return RedirectToAction(words[1], words[0]);

                }
                else
                {
                    return RedirectToAction("Login", "Account");
                }
            }
        }

    }
}
