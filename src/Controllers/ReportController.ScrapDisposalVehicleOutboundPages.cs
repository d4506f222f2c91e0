/*
 * Serves four report pages (scrap, disposal, vehicle RFID registration and outbound), each through
 * the same access check. Every action first sets the session timeout and the ViewBag values the
 * layout reads, then looks up the menu names allowed for the session's role with getRoleMenu. If
 * the action's own menu name is in that list, the action's default view is rendered. Otherwise, a
 * role with more than one menu is sent to the page that getOneMenuName returns for the signed-in
 * user, and any other case goes to the login page.
 */
using Microsoft.AspNet.Identity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace RFID_TMS.Controllers
{
    public partial class ReportController : Controller
    {
        /// <summary>
        /// Renders the scrap report page only for roles whose menu list holds "RepScrap". The
        /// ViewBag values are set before the check, so they are already in place when the view
        /// renders.
        /// </summary>
        public ActionResult RepScrap()
        {
            Session.Timeout = sessionTime;
            ViewBag.submenu = "Report Tyre Scrap";
            ViewBag.menu = "Reports";
            ViewBag.baseUrl = baseUrl;
            ViewBag.pathDir = pathDir;
            ViewBag.menu_icon = "report.png";

            // This string must match the role's menu entry exactly, because List<string>.Contains
            // compares with case-sensitive ordinal equality.
            string roleMenuCheck = "RepScrap";
            // Get Session RoleId to check role Menu
            object ObjRoleId = Session["RoleId"];
            string RoleId = "";
            // A missing session role becomes the placeholder "nothing", so getRoleMenu is always
            // called with a non-null string.
            if (ObjRoleId != null) RoleId = ObjRoleId.ToString();
            else RoleId = "nothing";

            // get the menus of the role
            List<String> roleMenus = getRoleMenu(RoleId);
            bool checkMenuRole = roleMenus.Contains(roleMenuCheck);

            if (checkMenuRole == true)
            {
                return View();
            }
            else
            {
                // Only a list with two or more entries leads to a fallback page. An empty list or
                // a single-entry list ends at the login page.
                if (roleMenus.Count > 1)
                {
                    string oneMenu = getOneMenuName(User.Identity.GetUserId());
                    // The menu name is read as "Controller/Action". For example,
                    // "Report/RepOutbound" splits into ["Report", "RepOutbound"] and redirects to
                    // RepOutbound on ReportController. A value without '/' gives no index 1.
                    var menuSplit = oneMenu.Split('/');

                    //page default
                    return RedirectToAction(menuSplit[1], menuSplit[0]);
                }
                else
                {
                    return RedirectToAction("Login", "Account");
                }
            }
        }

        /// <summary>
        /// Same access flow as RepScrap, keyed to the "RepDisposal" menu entry and titled for tyre
        /// disposal.
        /// </summary>
        public ActionResult RepDisposal()
        {
            Session.Timeout = sessionTime;
            ViewBag.submenu = "Report Tyre Dispose";
            ViewBag.menu = "Reports";
            ViewBag.baseUrl = baseUrl;
            ViewBag.pathDir = pathDir;
            ViewBag.menu_icon = "report.png";

            // Renaming the action or this menu key means the role menu data must change with it,
            // or every role is redirected away.
            string roleMenuCheck = "RepDisposal";
            // Get Session RoleId to check role Menu
            object ObjRoleId = Session["RoleId"];
            string RoleId = "";
            if (ObjRoleId != null) RoleId = ObjRoleId.ToString();
            else RoleId = "nothing";

            // get the menus of the role
            List<String> roleMenus = getRoleMenu(RoleId);
            bool checkMenuRole = roleMenus.Contains(roleMenuCheck);

            if (checkMenuRole == true)
            {
                return View();
            }
            else
            {
                if (roleMenus.Count > 1)
                {
                    string oneMenu = getOneMenuName(User.Identity.GetUserId());
                    var menuSplit = oneMenu.Split('/');

                    //page default
                    return RedirectToAction(menuSplit[1], menuSplit[0]);
                }
                else
                {
                    return RedirectToAction("Login", "Account");
                }
            }
        }

        /// <summary>
        /// Vehicle RFID registration report page, guarded by the "RepRegisterVehicle" menu entry in
        /// the same way.
        /// </summary>
        public ActionResult RepRegisterVehicle()
        {
            Session.Timeout = sessionTime;
            ViewBag.submenu = "Report Vehicle RFID Registration";
            ViewBag.menu = "Reports";
            ViewBag.baseUrl = baseUrl;
            ViewBag.pathDir = pathDir;
            ViewBag.menu_icon = "report.png";

            string roleMenuCheck = "RepRegisterVehicle";
            // Get Session RoleId to check role Menu
            object ObjRoleId = Session["RoleId"];
            string RoleId = "";
            if (ObjRoleId != null) RoleId = ObjRoleId.ToString();
            else RoleId = "nothing";

            // get the menus of the role
            List<String> roleMenus = getRoleMenu(RoleId);
            bool checkMenuRole = roleMenus.Contains(roleMenuCheck);

            if (checkMenuRole == true)
            {
                // View() with no name renders the view named after this action.
                return View();
            }
            else
            {
                if (roleMenus.Count > 1)
                {
                    string oneMenu = getOneMenuName(User.Identity.GetUserId());
                    var menuSplit = oneMenu.Split('/');

                    //page default
                    return RedirectToAction(menuSplit[1], menuSplit[0]);
                }
                else
                {
                    return RedirectToAction("Login", "Account");
                }
            }
        }
        
        /// <summary>
        /// Outbound report page, guarded by the "RepOutbound" menu entry.
        /// </summary>
        public ActionResult RepOutbound()
        {
            Session.Timeout = sessionTime;
            ViewBag.submenu = "Report Outbound";
            ViewBag.menu = "Reports";
            ViewBag.baseUrl = baseUrl;
            ViewBag.pathDir = pathDir;
            ViewBag.menu_icon = "report.png";

            string roleMenuCheck = "RepOutbound";
            // Get Session RoleId to check role Menu
            object ObjRoleId = Session["RoleId"];
            string RoleId = "";
            if (ObjRoleId != null) RoleId = ObjRoleId.ToString();
            else RoleId = "nothing";

            // get the menus of the role
            List<String> roleMenus = getRoleMenu(RoleId);
            bool checkMenuRole = roleMenus.Contains(roleMenuCheck);

            if (checkMenuRole == true)
            {
                return View();
            }
            else
            {
                // The redirect target depends on the user id, while the check above depends on the
                // session role.
                if (roleMenus.Count > 1)
                {
                    string oneMenu = getOneMenuName(User.Identity.GetUserId());
                    var menuSplit = oneMenu.Split('/');

                    //page default
                    return RedirectToAction(menuSplit[1], menuSplit[0]);
                }
                else
                {
                    // Reached when the role has at most one menu entry and none of them is
                    // "RepOutbound".
                    return RedirectToAction("Login", "Account");
                }
            }
        }
    }
}
