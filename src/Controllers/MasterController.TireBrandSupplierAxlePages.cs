/*
 * Serves the tire brand, supplier and axle master-data pages, each gated by the same role-based
 * menu check. Each action sets the session timeout, fills ViewBag with the layout's menu labels,
 * paths and user id, then reads RoleId from session and asks getRoleMenu for the menu names that
 * role may open. If the action's own menu name is in that list, the view renders. Otherwise the
 * user is sent to a page taken from getOneMenuName, or to login if the role has one menu or fewer.
 */
using System;
using System.Collections.Generic;
using System.Web.Mvc;
using Microsoft.AspNet.Identity;
using RFID_TMS.Models.Extensions;
using Newtonsoft.Json;
using System.Net.Http;

namespace RFID_TMS.Controllers
{
    public partial class MasterController : Controller
    {
        /// <summary>
        /// Renders the tire brand page only when the role's menu list contains "TireBrand".
        /// </summary>
        public ActionResult TireBrand()
        {
            // The timeout is set on every request, before the access check, so it applies whether
            // the page renders or redirects.
            Session.Timeout = sessionTime;
            ViewBag.menu = "Master Data";
            ViewBag.submenu = "Tyre Brand";
            ViewBag.baseUrl = baseUrl;
            ViewBag.pathDir = pathDir;
            ViewBag.menu_icon = "masterdata_w.png";
            ViewBag.User_Id = this.User.Identity.GetIdUser();
            string menuName = "TireBrand";
            // Session can be empty after it expires, so RoleId may be missing.
            object getSessionRole = Session["RoleId"];
            string theRole = "";
            if (getSessionRole != null)
            {
                theRole = getSessionRole.ToString();
            }
            else
            {
                // Without a RoleId, the placeholder role name "nothing" is passed to getRoleMenu
                // in place of null.
                theRole = "nothing";
            }
            List<string> menuRole = getRoleMenu(theRole);
            bool containsItem = menuRole.Contains(menuName);
            if (containsItem)
            {
                return View();
            }
            else
            {
                // Only a list with two or more entries leads to another page. A role with zero or
                // one allowed menu, none of them this one, goes to login.
                if (menuRole.Count > 1)
                {
                    string getMenuAcces = getOneMenuName(User.Identity.GetUserId());

                    // getOneMenuName's result is read as "Controller/Action". For example,
                    // "Master/Supplier" splits into controller "Master" and action "Supplier".
                    string[] getOneMenu = getMenuAcces.Split('/');
                    return RedirectToAction(getOneMenu[1], getOneMenu[0]);
                }
                else
                {
                    // Login is the fallback when the role has too few menus to pick another page.
                    return RedirectToAction("Login", "Account");
                }
            }

        }
        /// <summary>
        /// Same flow as TireBrand, with "Supplier" as both the submenu label and the access key.
        /// </summary>
        public ActionResult Supplier()
        {
            Session.Timeout = sessionTime;
            ViewBag.menu = "Master Data";
            ViewBag.submenu = "Supplier";
            ViewBag.baseUrl = baseUrl;
            ViewBag.pathDir = pathDir;
            ViewBag.menu_icon = "masterdata_w.png";
            ViewBag.User_Id = this.User.Identity.GetIdUser();
            string menuName = "Supplier";
            object getSessionRole = Session["RoleId"];
            string theRole = "";
            if (getSessionRole != null)
            {
                theRole = getSessionRole.ToString();
            }
            else
            {
                theRole = "nothing";
            }
            List<string> menuRole = getRoleMenu(theRole);
            bool containsItem = menuRole.Contains(menuName);
            if (containsItem)
            {
                return View();
            }
            else
            {
                if (menuRole.Count > 1)
                {
                    string getMenuAcces = getOneMenuName(User.Identity.GetUserId());

                    string[] getOneMenu = getMenuAcces.Split('/');
                    return RedirectToAction(getOneMenu[1], getOneMenu[0]);
                }
                else
                {
                    return RedirectToAction("Login", "Account");
                }
            }

        }
        /// <summary>
        /// Same flow as TireBrand, with access checked against "Axle".
        /// </summary>
        public ActionResult Axle()
        {
            Session.Timeout = sessionTime;
            ViewBag.menu = "Master Data";
            ViewBag.submenu = "Axis";
            ViewBag.baseUrl = baseUrl;
            ViewBag.pathDir = pathDir;
            ViewBag.menu_icon = "masterdata_w.png";
            ViewBag.User_Id = this.User.Identity.GetIdUser();
            string menuName = "Axle";
            object getSessionRole = Session["RoleId"];
            string theRole = "";
            if (getSessionRole != null)
            {
                theRole = getSessionRole.ToString();
            }
            else
            {
                theRole = "nothing";
            }
            List<string> menuRole = getRoleMenu(theRole);
            bool containsItem = menuRole.Contains(menuName);
            if (containsItem)
            {
                return View();
            }
            else
            {
                if (menuRole.Count > 1)
                {
                    string getMenuAcces = getOneMenuName(User.Identity.GetUserId());

                    string[] getOneMenu = getMenuAcces.Split('/');
                    // The action name is at index 1 and the controller at index 0, matching the
                    // "Controller/Action" order of the string.
                    return RedirectToAction(getOneMenu[1], getOneMenu[0]);
                }
                else
                {
                    return RedirectToAction("Login", "Account");
                }
            }
        }
    }
}
