/*
 * Three actions serve master-data pages for reasons, damage areas and fleet odometer readings.
 * Each one sets the session timeout and the layout values in ViewBag, then reads the role from the
 * session and checks whether the list from getRoleMenu contains the page's own name. If it does,
 * the view is rendered. Otherwise, a role with more than one menu entry is sent to the page named
 * by getOneMenuName, and any other role is sent to the account login. The three actions follow the
 * same flow and differ only in the submenu label and the page name.
 */
using Microsoft.AspNet.Identity;
using RFID_TMS.Models;
using RFID_TMS.Models.Extensions;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace RFID_TMS.Controllers
{
    public partial class MasterController : Controller
    {
        public ActionResult Reason()
        {
            // The timeout is set again on every request to this page, so the session length
            // follows sessionTime.
            Session.Timeout = sessionTime;
            ViewBag.menu = "Master Data";
            ViewBag.submenu = "Reason";
            ViewBag.baseUrl = baseUrl;
            ViewBag.pathDir = pathDir;
            ViewBag.menu_icon = "masterdata_w.png";
            ViewBag.User_Id = User.Identity.GetIdUser();

            // List.Contains compares exactly and is case-sensitive, so this name must match a
            // getRoleMenu entry character for character.
            String url       = "Reason";

            object RoleObj   = Session["RoleId"];

            string RoleLevel = "";
            if (RoleObj != null)
            {
                RoleLevel = RoleObj.ToString();
            }
            else
            {
                // A session with no RoleId still passes a non-null string, "nothing", to
                // getRoleMenu.
                RoleLevel = "nothing";
            }
            
            List<string> defMenu = getRoleMenu(RoleLevel);

            bool access = defMenu.Contains(url); ;
            if (access == true)
            {
                return View();
            }
            else if (defMenu.Count > 1)
            {
                // This branch runs only when the page is missing from a role list that has at
                // least two entries; a list with one entry or none goes to login.
                String User_id = User.Identity.GetUserId();

                string oneMenuName      = getOneMenuName(User_id);
                // Take the value "Home/Index": index 0, "Home", is passed as the controller name
                // and index 1, "Index", as the action name, because RedirectToAction takes the
                // action first. A value with no slash makes arrayMenu[1] throw
                // IndexOutOfRangeException.
                string[] arrayMenu      = oneMenuName.Split('/');
                string controller       = arrayMenu[1];
                string action           = arrayMenu[0];

                return RedirectToAction(controller, action, null);
            }
            else
            {
                // Login is the last fallback, reached when the role has at most one menu entry and
                // this page is not one of them.
                return RedirectToAction("Login", "Account");
            }

        }

        public ActionResult AreaDamage()
        {
            Session.Timeout = sessionTime;
            ViewBag.menu = "Master Data";
            ViewBag.submenu = "Area Damage";
            ViewBag.baseUrl = baseUrl;
            ViewBag.pathDir = pathDir;
            ViewBag.menu_icon = "masterdata_w.png";
            ViewBag.User_Id = User.Identity.GetIdUser();

            String url = "AreaDamage";
            object RoleObj = Session["RoleId"];
            string RoleLevel = "";
            if (RoleObj != null)
            {
                RoleLevel = RoleObj.ToString();
            }
            else
            {
                RoleLevel = "nothing";
            }

            // The same check as in Reason applies, here against the name "AreaDamage".
            List<string> defMenu = getRoleMenu(RoleLevel);

            bool access = defMenu.Contains(url);
            if (access == true)
            {
                return View();
            }
            else if (defMenu.Count > 1)
            {
                String User_id = User.Identity.GetUserId();

                string oneMenuName = getOneMenuName(User_id);
                string[] arrayMenu = oneMenuName.Split('/');
                string controller = arrayMenu[1];
                string action = arrayMenu[0];

                return RedirectToAction(controller, action, null);
            }
            else
            {
                return RedirectToAction("Login", "Account");
            }

        }

        public ActionResult FleetOdometer()
        {
            Session.Timeout = sessionTime;
            ViewBag.menu = "Master Data";
            ViewBag.submenu = "Fleet Odometer";
            ViewBag.baseUrl = baseUrl;
            ViewBag.pathDir = pathDir;
            ViewBag.menu_icon = "masterdata_w.png";
            ViewBag.User_Id = User.Identity.GetIdUser();

            String url = "FleetOdometer";

            object RoleObj = Session["RoleId"];

            string RoleLevel = "";
            if (RoleObj != null)
            {
                RoleLevel = RoleObj.ToString();
            }
            else
            {
                RoleLevel = "nothing";
            }

            // The same check applies for "FleetOdometer"; the role text "nothing" is used when the
            // session has no RoleId.
            List<string> defMenu = getRoleMenu(RoleLevel);

            bool access = defMenu.Contains(url);
            if (access == true)
            {
                return View();
            }
            else if (defMenu.Count > 1)
            {
                String User_id = User.Identity.GetUserId();
                string oneMenuName = getOneMenuName(User_id);
                // The redirect needs the same "controller/action" form, with at least one slash.
                string[] arrayMenu = oneMenuName.Split('/');
                string controller = arrayMenu[1];
                string action = arrayMenu[0];

                return RedirectToAction(controller, action, null);
            }
            else
            {
                return RedirectToAction("Login", "Account");
            }
        }
    }
}
