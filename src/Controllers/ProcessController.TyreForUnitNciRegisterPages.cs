/*
 * Serves three pages: Tyre For Unit and NCI under the Utility menu, and Tyre RFID Registration
 * under Workshop. Each action looks up the menu names allowed for the session's RoleId through
 * getRoleMenu, and returns its view only if its own menu name is in that list. Before rendering,
 * it resets the session timeout and fills the ViewBag values the layout reads. When access is
 * refused, TyreForUnit and Register send the user to another allowed page or to Login, while NCI
 * always goes to Login.
 */
using Dapper;
using Microsoft.AspNet.Identity;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RFID_TMS.Models;
using RFID_TMS.Models.Extensions;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Dynamic;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using System.Web.Script.Serialization;
using System.Web.Security;

namespace RFID_TMS.Controllers
{
    public partial class ProcessController : Controller
    {
        public ActionResult TyreForUnit()
        {
            // The timeout is set before the role check, so it is refreshed even when the request
            // ends in a redirect.
            Session.Timeout = sessionTime;
            ViewBag.menu = "Utility";
            ViewBag.submenu = "Tyre For Unit";
            ViewBag.baseUrl = baseUrl;
            ViewBag.pathDir = pathDir;
            ViewBag.menu_icon = "utility.png";
            ViewBag.User_Id = User.Identity.GetIdUser();
            string menu = "TyreForUnit";
            object roleId = Session["RoleId"];
            string strrole = "";
            if (roleId != null)
            {
                strrole = roleId.ToString();
            }
            else
            {
                // A missing RoleId becomes the literal "nothing", so getRoleMenu always receives a
                // non-null string.
                strrole = "nothing";
            }
            List<string> listmenu = getRoleMenu(strrole);
            bool isMenu = listmenu.Contains(menu);
            if (isMenu == true)
            {
                return View();
            }
            else
            {
                // Only a list with two or more entries leads to another page. For example, a list
                // of just ["Register"] requested for TyreForUnit has Count 1 and goes to Login.
                if (listmenu.Count > 1)
                {
                    string controller = getOneMenuName(User.Identity.GetUserId());
                    // getOneMenuName's result is read as "Controller/Action". For example,
                    // "Process/Register" becomes RedirectToAction("Register", "Process").
                    string[] controllerAction = controller.Split('/');
                    return RedirectToAction(controllerAction[1], controllerAction[0]);
                }
                else
                {
                    return RedirectToAction("Login", "Account");
                }

            }
        }

        public ActionResult NCI()
        {
            // This check runs before any setup, and a null RoleId becomes "nothing" through ??.
            // Unlike the other two actions, there is no fallback page.
            if (!getRoleMenu((Session["RoleId"] ?? "nothing").ToString()).Contains("NCI")) return RedirectToAction("Login", "Account");
            Session.Timeout = sessionTime;
            ViewBag.menu = "Utility";
            ViewBag.submenu = "NCI";
            ViewBag.baseUrl = baseUrl;
            ViewBag.pathDir = pathDir;
            ViewBag.menu_icon = "utility.png";
            ViewBag.User_Id = User.Identity.GetIdUser();
            return View();
        }

        /// <summary>
        /// Mirrors TyreForUnit, with Workshop menu values and "Register" as the required menu name.
        /// </summary>
        public ActionResult Register()
        {
            Session.Timeout = sessionTime;
            ViewBag.menu = "Workshop";
            ViewBag.submenu = "Tyre RFID Registration";
            ViewBag.baseUrl = baseUrl;
            ViewBag.pathDir = pathDir;
            ViewBag.menu_icon = "workshop.png";
            ViewBag.User_Id = User.Identity.GetIdUser();
            string menu = "Register";
            object roleId = Session["RoleId"];
            string strrole = "";
            if (roleId != null)
            {
                strrole = roleId.ToString();
            }
            else
            {
                strrole = "nothing";
            }
            List<string> listmenu = getRoleMenu(strrole);
            bool isMenu = listmenu.Contains(menu);
            if (isMenu == true)
            {
                return View();
            }
            else
            {
                if (listmenu.Count > 1)
                {
                    string controller = getOneMenuName(User.Identity.GetUserId());
                    string[] controllerAction = controller.Split('/');
                    return RedirectToAction(controllerAction[1], controllerAction[0]);
                }
                else
                {
                    return RedirectToAction("Login", "Account");
                }

            }
        }
    }
}
