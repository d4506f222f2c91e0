/*
 * Master-data pages for fleets, vehicles and vehicle brands, each guarded by the role's menu list.
 * Each page action resets the session timeout and fills the ViewBag fields the layout reads. It
 * then looks up the menus for the role stored in Session["RoleId"]. If that list holds the page's
 * key, the view is rendered; if not, the user is redirected to another menu or to the login page.
 * AddVehicle checks only the Vehicle key and defers every redirect decision to the Vehicle action.
 */
using Microsoft.AspNet.Identity;
using Newtonsoft.Json;
using RFID_TMS.Models;
using RFID_TMS.Models.Extensions;
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace RFID_TMS.Controllers
{
    public partial class MasterController : Controller
    {
        /// <summary>
        /// Of the actions here, only this one also puts a token into the ViewBag for the view.
        /// </summary>
        public ActionResult Fleet()
        {
            Session.Timeout = sessionTime;
           
            ViewBag.token = GlobarVar.GetToken();
            ViewBag.menu = "Master Data";
            ViewBag.submenu = "Fleet";
            ViewBag.baseUrl = baseUrl;
            ViewBag.pathDir = pathDir;
            ViewBag.menu_icon = "masterdata_w.png";
            ViewBag.User_Id = User.Identity.GetIdUser();

            var menu = "Fleet";
            var roleId = Session["RoleId"];
            string varRoleId = "";
            if (roleId != null)
            {
                varRoleId = roleId.ToString();
            }
            else
            {
                // A missing session role becomes the literal "nothing", so getRoleMenu always
                // receives a non-null string, even after the session has expired.
                varRoleId = "nothing";
            }
            var roleMenu = getRoleMenu(varRoleId);
            // The key is the action name with no spaces, which can differ from the display submenu
            // text.
            bool retRoleMenu = roleMenu.Contains(menu);
            if (retRoleMenu)
            {
                return View();
            }
            else
            {
                // Only a list with two or more entries earns a redirect to another page; a list
                // with zero or one entry sends the user to login.
                if (roleMenu.Count > 1)
                {
                    var userId = User.Identity.GetUserId();
                    string getMethod = getOneMenuName(userId);
                    // The menu name is read as "controller/action": a value such as
                    // "Master/Vehicle" becomes RedirectToAction("Vehicle", "Master"). A value
                    // without a slash leaves no element at index 1 and fails here.
                    string[] seporatedName = getMethod.Split('/');
                    return RedirectToAction(seporatedName[1], seporatedName[0]);//action controller
                }
                else
                {
                    return RedirectToAction("Login", "Account");

                }
            }

        }
        /// <summary>
        /// This form sets no menu context. A role without the Vehicle menu is sent to the Vehicle
        /// page, which redirects it as every guarded page does.
        /// </summary>
        public ActionResult AddVehicle()
        {
            // This check neither extends the session timeout nor sets the menu ViewBag fields.
            if (!getRoleMenu((Session["RoleId"] ?? "nothing").ToString()).Contains("Vehicle")) return RedirectToAction("Vehicle");
            ViewBag.baseUrl = baseUrl;
            ViewBag.User_Id = User.Identity.GetIdUser();
            ViewBag.pathDir = pathDir;
            return View();
        }


        public ActionResult Vehicle()
        {
            Session.Timeout = sessionTime;

            ViewBag.menu = "Master Data";
            ViewBag.submenu = "Vehicle";
            ViewBag.baseUrl = baseUrl;
            ViewBag.pathDir = pathDir;
            ViewBag.menu_icon = "masterdata_w.png";
            ViewBag.User_Id = User.Identity.GetIdUser();

            // This key must match the string that AddVehicle checks, or the add form and the list
            // page would disagree about access.
            var menu = "Vehicle";
            var roleId = Session["RoleId"];
            string varRoleId = "";
            if (roleId != null)
            {
                varRoleId = roleId.ToString();
            }
            else
            {
                varRoleId = "nothing";
            }
            var roleMenu = getRoleMenu(varRoleId);
            bool retRoleMenu = roleMenu.Contains(menu);
            if (retRoleMenu)
            {
                return View();
            }
            else
            {
                if (roleMenu.Count > 1)
                {
                    var userId = User.Identity.GetUserId();
                    string getMethod = getOneMenuName(userId);
                    string[] seporatedName = getMethod.Split('/');
                    return RedirectToAction(seporatedName[1], seporatedName[0]);//action controller
                }
                else
                {
                    return RedirectToAction("Login", "Account");

                }
            }
           
        }    
        
        public ActionResult VehicleBrand()
        {
            Session.Timeout = sessionTime;
            
            ViewBag.menu = "Master Data";
            ViewBag.submenu = "Vehicle Brand";
            ViewBag.baseUrl = baseUrl;
            ViewBag.pathDir = pathDir;
            ViewBag.menu_icon = "masterdata_w.png";
            ViewBag.User_Id = User.Identity.GetIdUser();

            // The key "VehicleBrand" is compared while the submenu shows "Vehicle Brand"; only the
            // key takes part in the access check.
            var menu = "VehicleBrand";
            var roleId = Session["RoleId"];
            string varRoleId = "";
            if (roleId != null)
            {
                varRoleId = roleId.ToString();
            }
            else
            {
                varRoleId = "nothing";
            }
            var roleMenu = getRoleMenu(varRoleId);
            bool retRoleMenu = roleMenu.Contains(menu);
            if (retRoleMenu)
            {
                return View();
            }
            else
            {
                // This is the same fallback as in Fleet and Vehicle: the first entry of
                // getOneMenuName's result is used as the controller and the second as the action.
                if (roleMenu.Count > 1)
                {
                    var userId = User.Identity.GetUserId();
                    string getMethod = getOneMenuName(userId);
                    string[] seporatedName = getMethod.Split('/');
                    return RedirectToAction(seporatedName[1], seporatedName[0]);//action controller
                }
                else
                {
                    return RedirectToAction("Login", "Account");

                }
            }
        }
    }
}
