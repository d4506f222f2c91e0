/*
 * Serves the tyre dispose page, the system settings page and four popup views of the process
 * controller. Each action fills ViewBag with the shared base URL and path directory, plus menu
 * labels or the current user's id as its view needs, then returns its view. Only the tyre dispose
 * action checks access: it looks up the menu names granted to the session's role and either shows
 * the page, redirects to a default menu, or sends the user to login.
 */
using Microsoft.AspNet.Identity;
using RFID_TMS.Models;
using RFID_TMS.Models.Extensions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

using System.Security.Claims;
using System.Data.SqlClient;

using System.Web.UI;

using System.Diagnostics;
using System.Threading;
using Dapper;

using Newtonsoft.Json.Serialization;

namespace RFID_TMS.Controllers
{    
    public partial class ProcessController : Controller
    {

        #region TireDispose
        public ActionResult TireDispose()
        {
            Session.Timeout = sessionTime;
            ViewBag.menu = "Workshop";
            ViewBag.submenu = "Tyre Dispose";
            ViewBag.baseUrl = baseUrl;
            ViewBag.pathDir = pathDir;
            ViewBag.menu_icon = "workshop.png";
            ViewBag.User_Id = User.Identity.GetIdUser();
            // A missing RoleId becomes the string "nothing", so getRoleMenu is still called with a
            // string rather than null.
            var current_role_id = Session["RoleId"] == null ? "nothing" : Session["RoleId"].ToString();
            List<string> currentRoles = getRoleMenu(current_role_id);
            foreach (string r in currentRoles)
            {
                Debug.WriteLine(r);
            }

            bool setAccess = currentRoles.Contains("TireDispose");
            if (setAccess)
            {
                return View();
            }
            else
            {
                // With more than one granted menu the user is redirected to a default page; with
                // zero or one granted menu the user goes to login.
                if (currentRoles.Count() > 1)
                {
                    string defaultMenu = getOneMenuName(User.Identity.GetUserId());
                    // The default menu is read as controller then action, so "Process/TireDispose"
                    // redirects to action TireDispose on controller Process.
                    string[] splitDefMenu = defaultMenu.Split('/');
                    return RedirectToAction(splitDefMenu[1], splitDefMenu[0]);
                }
                else
                {
                    return RedirectToAction("Login","Account");
                }
            }
        }
        #endregion

        #region SysSetting

        public ActionResult SysSetting()
        {
            ViewBag.menu = "Extras";
            ViewBag.submenu = "SysSetting";
            ViewBag.baseUrl = baseUrl;
            ViewBag.pathDir = pathDir;
            ViewBag.menu_icon = "workshop_w.png";
            ViewBag.User_Id = User.Identity.GetIdUser();
            return View();
        }

        #endregion

        #region PopUpScrapRow
        /// <summary>
        /// Popup views get only the base URL and path directory, with no menu labels; the input
        /// popups below also receive the user id.
        /// </summary>
        public ActionResult PopUpScrapRow()
        {
            ViewBag.baseUrl = baseUrl;
            ViewBag.pathDir = pathDir;

            return View();
        }
        #endregion

        #region popUpInputTyre
        public ActionResult popUpInputTyre()
        {
            ViewBag.baseUrl = baseUrl;
            ViewBag.User_Id = User.Identity.GetIdUser();            
            ViewBag.pathDir = pathDir;

            return View();
        }
        #endregion

        #region popUpInputTyreVhc
        public ActionResult popUpInputTyreVhc()
        {
            ViewBag.baseUrl = baseUrl;
            ViewBag.User_Id = User.Identity.GetIdUser();
            ViewBag.pathDir = pathDir;

            return View();
        }
        #endregion

        #region popUpInputManualFleet
        public ActionResult popUpInputManualFleet()
        {
            ViewBag.baseUrl = baseUrl;
            ViewBag.User_Id = User.Identity.GetIdUser();
            ViewBag.pathDir = pathDir;

            return View();
        }
        #endregion        
    }
}
