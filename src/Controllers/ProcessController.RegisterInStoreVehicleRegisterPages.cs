/*
 * Three page actions guard the RFID registration screens: tyres in the store, and vehicles from
 * both the workshop and the store menus. Each action refreshes the session timeout and fills
 * ViewBag with the menu labels, icon, base URL, path and user id that the page reads. It then asks
 * getRoleMenu for the menu names of the session role. If the action's own menu name is in that
 * list, the view renders. Otherwise the user is sent to the action named by getOneMenuName, or to
 * the login page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Dapper;
using Microsoft.AspNet.Identity;
using RFID_TMS.Models;
using RFID_TMS.Controllers;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using RFID_TMS.Models.Extensions;


namespace RFID_TMS.Controllers
{
    public partial class ProcessController : Controller
    {
        // GET: /Process/
        public ActionResult RegisterInStore()
        {
            // Setting the timeout on each page load keeps the session, and with it
            // Session["RoleId"], alive for sessionTime.
            Session.Timeout = sessionTime;
            ViewBag.menu = "Store";
            ViewBag.submenu = "Tyre RFID Registration";
            ViewBag.baseUrl = baseUrl;
            ViewBag.pathDir = pathDir;
            ViewBag.menu_icon = "warehouse_w.png";
            ViewBag.User_Id = User.Identity.GetIdUser();
            string MenuName = "RegisterInStore";

            object sessionRole = Session["RoleId"];
            string roleId = "";
            if (sessionRole != null)
            {
                roleId = sessionRole.ToString();
            }
            else
            {
                // A missing RoleId becomes the literal "nothing", so getRoleMenu always gets a
                // non-null key.
                roleId = "nothing";
            }

            List<string> roleMenus = getRoleMenu(roleId);
            // Contains is an exact, case-sensitive string match, so MenuName must be spelled
            // exactly as the role's menu entries are.
            bool hasMenu = roleMenus.Contains(MenuName);
            if (hasMenu)
            {

                // Renders the Register view, not a view named after this action.
                return View("Register");
            }
            else
            {
                // The redirect happens only when the role lists two or more menus. A role with
                // exactly one menu that isn't this one, or with none, goes to the login page.
                if (roleMenus.Count > 1)
                {
                    string oneMenu = getOneMenuName(User.Identity.GetUserId());
                    // getOneMenuName must return "Controller/Action". The action comes from the
                    // second part and the controller from the first, so a value without '/' throws
                    // on controllerAction[1].
                    string[] controllerAction = oneMenu.Split('/');
                    return RedirectToAction(controllerAction[1],controllerAction[0]);
                }
                else
                {
                    return RedirectToAction("Login", "Account");
                }
            }
        }
        public ActionResult VehicleRegister()
        {
            Session.Timeout = sessionTime;
            ViewBag.menu = "Workshop";
            ViewBag.submenu = "Vehicle RFID Registration";
            ViewBag.baseUrl = baseUrl;
            ViewBag.pathDir = pathDir;
            ViewBag.menu_icon = "workshop.png";
            ViewBag.User_Id = User.Identity.GetIdUser();

            string MenuName = "VehicleRegister";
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

            List<string> roleMenus = getRoleMenu(roleId);
            bool hasMenu = roleMenus.Contains(MenuName);
            if (hasMenu)
            {

                // View() with no name renders the view matching the action name, VehicleRegister.
                return View();
            }
            else
            {
                if (roleMenus.Count > 1)
                {
                    string oneMenu = getOneMenuName(User.Identity.GetUserId());
                    // This is the same Controller/Action split as in RegisterInStore.
                    string[] controllerAction = oneMenu.Split('/');
                    return RedirectToAction(controllerAction[1], controllerAction[0]);
                }
                else
                {
                    return RedirectToAction("Login", "Account");
                }
            }
        }
        public ActionResult VehicleRegisterStore()
        {
            Session.Timeout = sessionTime;
            // This action differs from VehicleRegister only in the Store labels, the icon and the
            // menu name it checks.
            ViewBag.menu = "Store";
            ViewBag.submenu = "Vehicle RFID Registration";
            ViewBag.baseUrl = baseUrl;
            ViewBag.pathDir = pathDir;
            ViewBag.menu_icon = "warehouse_w.png";
            ViewBag.User_Id = User.Identity.GetIdUser();
            string MenuName = "VehicleRegisterStore";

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

            List<string> roleMenus = getRoleMenu(roleId);
            bool hasMenu = roleMenus.Contains(MenuName);
            if (hasMenu)
            {
                // Reuses the VehicleRegister view, so both menu entries show the same page with
                // their own menu labels.
                return View("VehicleRegister");
            }
            else
            {
                if (roleMenus.Count > 1)
                {
                    string oneMenu = getOneMenuName(User.Identity.GetUserId());
                    string[] controllerAction = oneMenu.Split('/');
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
