/*
 * Serves four report pages (tyre list, team schedule, tyre tracking, tyre activity) that all
 * follow the same gate. Each action sets the session timeout and the ViewBag values the layout
 * reads, then resolves the role from Session["RoleId"]. It renders its view only when that role's
 * menu list from getRoleMenu holds the action's menu key. Otherwise it redirects to the page named
 * by getOneMenuName when the list has more than one entry, or to Account/Login.
 */
using RFID_TMS.Models;
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;

using System.Net.Http;
using System.Net.Http.Headers;
using Dapper;
using System.Security.Claims;
using Microsoft.AspNet.Identity;

namespace RFID_TMS.Controllers
{
    public partial class ReportController : Controller
    {

        public ActionResult RepTyreList()
        {
            // Applied on each request, so visiting any of these pages resets the session's idle
            // timeout to sessionTime.
            Session.Timeout = sessionTime;
            ViewBag.submenu = "Report Tyre List Detail";
            ViewBag.menu = "Reports";
            ViewBag.baseUrl = baseUrl;
            ViewBag.pathDir = pathDir;
            ViewBag.menu_icon = "report.png";

            // This key must match the entry stored in the role's menu list exactly, because
            // Contains compares it against that list.
            var role_menu = "RepTyreList";
            var session_role = Session["RoleId"];
            // A missing session role becomes the literal "nothing", so getRoleMenu is still called
            // with a non-null string rather than being skipped.
            string role = "";
            if (session_role != null)
            {
                role = session_role.ToString();
            }
            else
            {
                role = "nothing";
            }

            var roleMenu = getRoleMenu(role);

            // Access is granted only by exact membership of role_menu; any other entry in the list
            // does not open this page.
            bool containsItem = roleMenu.Contains(role_menu);

            if (containsItem)
            {
                return View();
            }
            else
            {
                // With one entry or none, the user goes to login instead of being sent to another
                // page.
                if (roleMenu.Count > 1)
                {
                    string retStr = getOneMenuName(User.Identity.GetUserId());
                    // getOneMenuName is expected to return "Controller/Action"; for example
                    // "Report/Tracking" splits to {"Report", "Tracking"}, so index 1 is the action
                    // and index 0 the controller passed to RedirectToAction. A result without a
                    // slash leaves no index 1 and throws.
                    string[] strList = retStr.Split('/');
                    return RedirectToAction(strList[1], strList[0]);
                }
                else
                {
                    return RedirectToAction("Login", "Account");
                }
            }
            
        }

        public ActionResult RepTeamSchedule()
        {
            Session.Timeout = sessionTime;
            ViewBag.submenu = "Report Schedule";
            ViewBag.menu = "Reports";
            ViewBag.baseUrl = baseUrl;
            ViewBag.pathDir = pathDir;
            ViewBag.menu_icon = "report.png";

            // Same gate as RepTyreList, keyed on the schedule report's menu entry.
            var role_menu = "RepTeamSchedule";
            var session_role = Session["RoleId"];
            string role = "";
            if (session_role != null)
            {
                role = session_role.ToString();
            }
            else
            {
                role = "nothing";
            }

            var roleMenu = getRoleMenu(role);

            bool containsItem = roleMenu.Contains(role_menu);

            if (containsItem)
            {
                return View();
            }
            else
            {
                if (roleMenu.Count > 1)
                {
                    string retStr = getOneMenuName(User.Identity.GetUserId());
                    string[] strList = retStr.Split('/');
                    return RedirectToAction(strList[1], strList[0]);
                }
                else
                {
                    return RedirectToAction("Login", "Account");
                }
            }
            
        }

        public ActionResult Tracking()
        {
            Session.Timeout = sessionTime;
            ViewBag.submenu = "Tyre Tracking";
            ViewBag.menu = "Reports";
            ViewBag.baseUrl = baseUrl;
            ViewBag.pathDir = pathDir;
            ViewBag.menu_icon = "report.png";

            // Same gate as RepTyreList, keyed on the tracking page's menu entry.
            var role_menu = "Tracking";
            var session_role = Session["RoleId"];
            string role = "";
            if (session_role != null)
            {
                role = session_role.ToString();
            }
            else
            {
                role = "nothing";
            }

            var roleMenu = getRoleMenu(role);

            bool containsItem = roleMenu.Contains(role_menu);

            if (containsItem)
            {
                return View();
            }
            else
            {
                if (roleMenu.Count > 1)
                {
                    string retStr = getOneMenuName(User.Identity.GetUserId());
                    string[] strList = retStr.Split('/');
                    return RedirectToAction(strList[1], strList[0]);
                }
                else
                {
                    return RedirectToAction("Login", "Account");
                }
            }

        }


        public ActionResult TireActivity()
        {
            Session.Timeout = sessionTime;
            ViewBag.submenu = "Tyre Activity";
            ViewBag.menu = "Reports";
            ViewBag.baseUrl = baseUrl;
            ViewBag.pathDir = pathDir;
            ViewBag.menu_icon = "report.png";

            // The "dd/MM/yyyy" pattern gives a two-digit day, a two-digit month and a four-digit
            // year. The "/" in that pattern is replaced by the current culture's date separator,
            // so the number of slashes in report_name depends on the server culture.
            ViewBag.report_name = "Report/TireActivity/" + DateTime.Now.ToString("dd/MM/yyyy");

            var role_menu = "TireActivity";
            var session_role = Session["RoleId"];
            string role = "";
            if (session_role != null)
            {
                role = session_role.ToString();
            }
            else
            {
                role = "nothing";
            }

            var roleMenu = getRoleMenu(role);

            bool containsItem = roleMenu.Contains(role_menu);

            // The gate runs after report_name is set, so the ViewBag value is built even when the
            // request ends in a redirect.
            if (containsItem)
            {
                return View();
            }
            else
            {
                if (roleMenu.Count > 1)
                {
                    string retStr = getOneMenuName(User.Identity.GetUserId());
                    string[] strList = retStr.Split('/');
                    return RedirectToAction(strList[1], strList[0]);
                }
                else
                {
                    return RedirectToAction("Login", "Account");
                }
            }
        }
    }
}
