/*
 * Serves four report pages that all use the same gate. Each action refreshes the session timeout
 * and fills ViewBag with the menu labels, base URL, path and icon. It then checks whether the menu
 * list that getRoleMenu returns for the session's role contains the action's own name. Allowed
 * users get the default view. Others go to the Controller/Action string from getOneMenuName, or to
 * Account/Login when the role's list has one entry or fewer. No report data is queried here; the
 * actions only render pages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Data.SqlClient;
using Microsoft.AspNet.Identity;
using Newtonsoft.Json;

namespace RFID_TMS.Controllers
{
    public partial class ReportController : Controller
    {
        public ActionResult RepTopInspectionTread()
        {
            // Set again on every request, so opening a report page extends the session to
            // sessionTime minutes.
            Session.Timeout = sessionTime;
            ViewBag.submenu = "Report RTD"; ViewBag.menu = "Reports";
            ViewBag.baseUrl = baseUrl;
            ViewBag.pathDir = pathDir;
            ViewBag.menu_icon = "report.png";

            // Must match an entry in the role's menu list exactly, because List.Contains compares
            // strings case-sensitively: "reptopinspectiontread" would not grant access.
            String menuName = "RepTopInspectionTread";
            object sessionRole = Session["RoleId"];
            string roleId = "";
            if(sessionRole!=null){
                roleId = sessionRole.ToString();
            }else{
                // With no RoleId in session, the literal "nothing" is passed to getRoleMenu in
                // place of a role id, so the permission check still runs on a string instead of a
                // null.
                roleId = "nothing";
            }
            List<String> menus = getRoleMenu(roleId);
            bool isPermission = menus.Contains(menuName);
            if (isPermission == true)
            {
                return View();
            }
            else
            {
                // Redirects to another menu only when the role lists more than one menu. With a
                // Count of 1 or 0 the user is sent to Login, even if that single entry is some
                // other page.
                if (menus.Count > 1)
                {
                    // The target is looked up by the signed-in user's id, whereas the permission
                    // list above came from the session role.
                    var firstMenu = getOneMenuName(User.Identity.GetUserId());

                    // Expects "Controller/Action". A value without a slash makes controllerAction[1] throw
                    // IndexOutOfRangeException.
                    string[] controllerAction = firstMenu.Split('/');
                    // RedirectToAction takes the action first, so "Reports/RepTyreLose" splits
                    // into ["Reports","RepTyreLose"], and index 1 is passed as the action and
                    // index 0 as the controller.
                    return RedirectToAction(controllerAction[1], controllerAction[0]);
                }
                else
                {
                    return RedirectToAction("Login", "Account");
                }
            }
        }

        public ActionResult RepTyreLose()
        {
            Session.Timeout = sessionTime;
            ViewBag.submenu = "Report Letter Tyre Detach"; ViewBag.menu = "Reports";
            ViewBag.baseUrl = baseUrl;
            ViewBag.pathDir = pathDir;
            ViewBag.menu_icon = "report.png";
            // Same gate as RepTopInspectionTread; only the labels and this menu name differ.
            String menuName = "RepTyreLose";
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
            List<String> menus = getRoleMenu(roleId);
            bool isPermission = menus.Contains(menuName);
            if (isPermission == true)
            {
                return View();
            }
            else
            {
                // Same rule as above: a role whose menu list has a single entry is logged out
                // rather than redirected.
                if (menus.Count > 1)
                {
                    var firstMenu = getOneMenuName(User.Identity.GetUserId());

                    string[] controllerAction = firstMenu.Split('/');
                    return RedirectToAction(controllerAction[1], controllerAction[0]);
                }
                else
                {
                    return RedirectToAction("Login", "Account");
                }
            }
        }

        public ActionResult RepTyreFound()
        {
            Session.Timeout = sessionTime;
            ViewBag.submenu = "Report Letter Tyre Found"; ViewBag.menu = "Reports";
            ViewBag.baseUrl = baseUrl;
            ViewBag.pathDir = pathDir;
            ViewBag.menu_icon = "report.png";
            // Gate key for the tyre found report; it has to appear in getRoleMenu's list for the
            // view to render.
            String menuName = "RepTyreFound";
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
            List<String> menus = getRoleMenu(roleId);
            bool isPermission = menus.Contains(menuName);
            if (isPermission == true)
            {
                return View();
            }
            else
            {
                if (menus.Count > 1)
                {
                    var firstMenu = getOneMenuName(User.Identity.GetUserId());

                    string[] controllerAction = firstMenu.Split('/');
                    return RedirectToAction(controllerAction[1], controllerAction[0]);
                }
                else
                {
                    return RedirectToAction("Login", "Account");
                }
            }
        }

        public ActionResult RepTyrePerformance()
        {
            Session.Timeout = sessionTime;
            ViewBag.submenu = "Report Change Tyre Performance"; ViewBag.menu = "Reports";
            ViewBag.baseUrl = baseUrl;
            ViewBag.pathDir = pathDir;
            ViewBag.menu_icon = "report.png";
            // Gate key for the performance report, checked the same way as the other three
            // actions.
            String menuName = "RepTyrePerformance";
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
            List<String> menus = getRoleMenu(roleId);
            bool isPermission = menus.Contains(menuName);
            if (isPermission == true)
            {
                return View();
            }
            else
            {
                if (menus.Count > 1)
                {
                    var firstMenu = getOneMenuName(User.Identity.GetUserId());

                    string[] controllerAction = firstMenu.Split('/');
                    return RedirectToAction(controllerAction[1], controllerAction[0]);
                }
                else
                {
                    // Also reached when the session role resolved to "nothing" and getRoleMenu
                    // returned at most one menu.
                    return RedirectToAction("Login", "Account");
                }
            }
        }
    }
}
