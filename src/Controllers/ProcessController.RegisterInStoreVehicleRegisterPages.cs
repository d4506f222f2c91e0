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
            // Each screen opens with the same steps: set the session timeout, fill the ViewBag,
            // then check the role's menu list. Helpers such as sessionTime, baseUrl, getRoleMenu
            // and getOneMenuName live elsewhere in this partial class.
            Session.Timeout = sessionTime;
            ViewBag.menu = "Store";
            ViewBag.submenu = "Tyre RFID Registration";
            ViewBag.baseUrl = baseUrl;
            ViewBag.pathDir = pathDir;
            ViewBag.menu_icon = "warehouse_w.png";
            ViewBag.User_Id = User.Identity.GetIdUser();
            string MenuName = "RegisterInStore";

            object _role_id = Session["RoleId"];
            string _role_id2 = "";
            if (_role_id != null)
            {
                _role_id2 = _role_id.ToString();
            }
            else
            {
                // With no RoleId in the session, the literal "nothing" is passed as the role id,
                // so getRoleMenu is still called and decides what that role sees.
                _role_id2 = "nothing";
            }

            List<string> li = getRoleMenu(_role_id2);
            bool _isContain = li.Contains(MenuName);
            if (_isContain)
            {

                return View("Register");
            }
            else
            {
                // The redirect to another permitted page happens only when the role has more than
                // one menu entry. A list with zero or one entries sends the user back to login.
                if (li.Count > 1)
                {
                    string oneMenu = getOneMenuName(User.Identity.GetUserId());
                    // getOneMenuName must return "Controller/Action". The action comes from the
                    // second part and the controller from the first, so a value without '/' throws
                    // on MenuCon[1].
                    string[] MenuCon = oneMenu.Split('/');
                    return RedirectToAction(MenuCon[1],MenuCon[0]);
                }
                else
                {
                    return RedirectToAction("Login", "Account");
                }
            }
        }
        /// <summary>
        /// Serves the workshop entry. VehicleRegisterStore renders the same view under the Store
        /// menu, and each is checked against its own menu name.
        /// </summary>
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
            object _role_id = Session["RoleId"];
            string _role_id2 = "";
            if (_role_id != null)
            {
                _role_id2 = _role_id.ToString();
            }
            else
            {
                _role_id2 = "nothing";
            }

            List<string> li = getRoleMenu(_role_id2);
            bool _isContain = li.Contains(MenuName);
            if (_isContain)
            {

                return View();
            }
            else
            {
                if (li.Count > 1)
                {
                    string oneMenu = getOneMenuName(User.Identity.GetUserId());
                    string[] MenuCon = oneMenu.Split('/');
                    return RedirectToAction(MenuCon[1], MenuCon[0]);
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
            ViewBag.menu = "Store";
            ViewBag.submenu = "Vehicle RFID Registration";
            ViewBag.baseUrl = baseUrl;
            ViewBag.pathDir = pathDir;
            ViewBag.menu_icon = "warehouse_w.png";
            ViewBag.User_Id = User.Identity.GetIdUser();
            string MenuName = "VehicleRegisterStore";

            object _role_id = Session["RoleId"];
            string _role_id2 = "";
            if (_role_id != null)
            {
                _role_id2 = _role_id.ToString();
            }
            else
            {
                _role_id2 = "nothing";
            }

            List<string> li = getRoleMenu(_role_id2);
            bool _isContain = li.Contains(MenuName);
            if (_isContain)
            {
                // This names the view explicitly because the action name differs from the view
                // file, which is shared with VehicleRegister.
                return View("VehicleRegister");
            }
            else
            {
                if (li.Count > 1)
                {
                    string oneMenu = getOneMenuName(User.Identity.GetUserId());
                    string[] MenuCon = oneMenu.Split('/');
                    return RedirectToAction(MenuCon[1], MenuCon[0]);
                }
                else
                {
                    return RedirectToAction("Login", "Account");
                }
            }
        }
    }
}
