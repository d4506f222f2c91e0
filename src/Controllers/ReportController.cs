/*
 * Serves four report pages, each behind the same role-based menu check. Each action resets the
 * session timeout and fills ViewBag with the menu labels, base URL, path and icon for the layout.
 * It then reads the role id from session and asks getRoleMenu for the menu names that role may
 * open. If the action's own menu name is in that list, the view renders. Otherwise, a role with
 * more than one menu is redirected to the controller/action pair from getOneMenuName, and any
 * other role goes to the login page.
 */
using System;
using System.Collections.Generic;
using System.Web.Mvc;
using System.Data.SqlClient;
using RFID_TMS.Models;
using System.Web.Hosting;
using Microsoft.AspNet.Identity;
using System.Web.UI;

namespace RFID_TMS.Controllers
{
    [Authorize]
    public partial class ReportController : Controller
    {
        //
        // GET: /Report/
        public ActionResult Overview()
        {
            // session timeout
            Session.Timeout = sessionTime;

            ViewBag.submenu = "Overview";
            ViewBag.menu = "Reports";
            ViewBag.baseUrl = baseUrl;
            ViewBag.pathDir = pathDir;
            ViewBag.menu_icon = "report.png";

            // The check matches this exact string against getRoleMenu's entries, and List.Contains
            // compares case-sensitively, so "overview" would not match.
            string menuName = "Overview";
            var sessionRole = Session["RoleId"];

            // A missing session role becomes the literal "nothing" so getRoleMenu always gets a
            // non-null id. What that lookup returns for it decides whether a user without a
            // session role can reach the view.
            string roleId = "";
            if (sessionRole != null)
            {
                roleId = sessionRole.ToString();
            }
            else { roleId = "nothing"; }



            List<string> roleMenus = getRoleMenu(roleId);
            bool hasMenu = roleMenus.Contains(menuName);

            if (hasMenu == true)
            {
                return View();
            }
            else
            {
                int menuCount = roleMenus.Count;

                // Only more than one allowed menu leads to a redirect inside the application. With
                // zero menus, or exactly one that is not this page, the user is sent to
                // Account/Login.
                if (menuCount > 1)
                {
                    // The redirect target is looked up by the signed-in user's id, not by the role
                    // id used for the check above.
                    var userId = User.Identity.GetUserId();
                    var firstMenu = this.getOneMenuName(userId);

                    // The menu string is read as "Controller/Action". For example,
                    // "Report/RepTire" splits into ["Report", "RepTire"], so index 1 is the action
                    // and index 0 the controller. A string without a slash yields one element, and
                    // reading index 1 then throws IndexOutOfRangeException.
                    string[] controllerAction = firstMenu.Split('/');

                    return RedirectToAction(controllerAction[1], controllerAction[0]);
                }
                else
                {
                    return RedirectToAction("Login", "Account");
                }
            }
        }


        public ActionResult RepTire()
        {
            // session timeout
            Session.Timeout = sessionTime;

            ViewBag.submenu = "Report Tyre";
            ViewBag.menu = "Reports";
            ViewBag.baseUrl = baseUrl;
            ViewBag.pathDir = pathDir;
            ViewBag.menu_icon = "report.png";

            // The permission check uses this action name, not the "Report Tyre" label shown in the
            // submenu.
            string menuName = "RepTire";
            var sessionRole = Session["RoleId"];

            string roleId = "";
            if (sessionRole != null)
            {
                roleId = sessionRole.ToString();
            }
            else { roleId = "nothing"; }



            List<string> roleMenus = getRoleMenu(roleId);
            bool hasMenu = roleMenus.Contains(menuName);

            if (hasMenu == true)
            {
                return View();
            }
            else
            {
                int menuCount = roleMenus.Count;

                if (menuCount > 1)
                {
                    var userId = User.Identity.GetUserId();
                    var firstMenu = this.getOneMenuName(userId);

                    string[] controllerAction = firstMenu.Split('/');

                    // Same "Controller/Action" split as Overview: element 1 is passed as the
                    // action name and element 0 as the controller.
                    return RedirectToAction(controllerAction[1], controllerAction[0]);
                }
                else
                {
                    return RedirectToAction("Login", "Account");
                }
            }


        }

        public ActionResult RepRegister()
        {
            // session timeout
            Session.Timeout = sessionTime;

            ViewBag.submenu = "Report Tyre RFID Registration";
            ViewBag.menu = "Reports";
            ViewBag.baseUrl = baseUrl;
            ViewBag.pathDir = pathDir;
            ViewBag.menu_icon = "report.png";

            // The permission check uses this action name, not the "Report Tyre RFID Registration"
            // label set above.
            string menuName = "RepRegister";
            var sessionRole = Session["RoleId"];

            string roleId = "";
            if (sessionRole != null)
            {
                roleId = sessionRole.ToString();
            }
            else { roleId = "nothing"; }



            List<string> roleMenus = getRoleMenu(roleId);
            bool hasMenu = roleMenus.Contains(menuName);

            if (hasMenu == true)
            {
                return View();
            }
            else
            {
                int menuCount = roleMenus.Count;

                if (menuCount > 1)
                {
                    var userId = User.Identity.GetUserId();
                    var firstMenu = this.getOneMenuName(userId);

                    string[] controllerAction = firstMenu.Split('/');

                    return RedirectToAction(controllerAction[1], controllerAction[0]);
                }
                else
                {
                    return RedirectToAction("Login", "Account");
                }
            }
        }

        public ActionResult RepChangeTyre()
        {
            // session timeout
            Session.Timeout = sessionTime;

            ViewBag.submenu = "Report Change Tyre";
            ViewBag.menu = "Reports";
            ViewBag.baseUrl = baseUrl;
            ViewBag.pathDir = pathDir;
            ViewBag.menu_icon = "report.png";

            // The permission check uses this action name, not the "Report Change Tyre" label set
            // above.
            string menuName = "RepChangeTyre";
            var sessionRole = Session["RoleId"];

            string roleId = "";
            if (sessionRole != null)
            {
                roleId = sessionRole.ToString();
            }
            else { roleId = "nothing"; }



            List<string> roleMenus = getRoleMenu(roleId);
            bool hasMenu = roleMenus.Contains(menuName);

            if (hasMenu == true)
            {
                return View();
            }
            else
            {
                int menuCount = roleMenus.Count;

                if (menuCount > 1)
                {
                    var userId = User.Identity.GetUserId();
                    var firstMenu = this.getOneMenuName(userId);

                    string[] controllerAction = firstMenu.Split('/');

                    return RedirectToAction(controllerAction[1], controllerAction[0]);
                }
                else
                {
                    // Reached when the role has at most one allowed menu and this page is not
                    // among them.
                    return RedirectToAction("Login", "Account");
                }
            }

        }
    }
}
