/*
 * Serves the User Log and Tyre Scrap pages and three popup views. Both pages reset the session
 * timeout and fill ViewBag with layout values, then gate access by role. The session's RoleId is
 * turned into a list of menu names, and the page renders only if its own menu name is in that
 * list. Otherwise a user with more than one menu is redirected to a menu given as
 * "Controller/Action" text, and anyone else is sent to the login action. The popups only pass the
 * base URL and path to their views.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Microsoft.AspNet.Identity;
using Newtonsoft.Json;
using RFID_TMS.Models;
using RFID_TMS.Models.Extensions;
using System.IO.Compression;
using System.Xml.Serialization;
using Dapper;
using Microsoft.Win32;
using System.Net.Security;

namespace RFID_TMS.Controllers
{
    public partial class ProcessController : Controller
    {
        public ActionResult UserLog()
        {
            // Each visit to a menu page sets the session length from sessionTime again.
            Session.Timeout = sessionTime;

            ViewBag.menu = "User Management";
            ViewBag.submenu = "User Log";
            ViewBag.baseUrl = baseUrl;
            ViewBag.pathDir = pathDir;
            ViewBag.menu_icon = "utility_w.png";

            ViewBag.User_Id = User.Identity.GetIdUser();

            string strCurMenu = "UserLog";
            object objRole = Session["RoleId"];
            string strRoleId = "";
            if (objRole != null)
            {
                strRoleId = objRole.ToString();
            }
            else
            {
                // With no RoleId in the session, the string "nothing" is passed on, so getRoleMenu
                // still receives a non-null key.
                strRoleId = "nothing";
            };
            List<string> listRoleMenu = getRoleMenu(strRoleId);
            bool bCurMenu = listRoleMenu.Contains(strCurMenu);
            if (bCurMenu)
            {
                return View();
            }
            else
            {
                // A list of zero or one entries leads to login, so a single listed menu that is
                // not this page never causes a redirect.
                if (listRoleMenu.Count > 1)
                {
                    string strMenu = getOneMenuName(User.Identity.GetUserId());
                    string[] arrMenu = strMenu.Split('/');
                    // The text splits as controller then action; for example, "Process/TireScrap"
                    // gives arrMenu[0] "Process" and arrMenu[1] "TireScrap", which is
                    // RedirectToAction(action, controller).
                    return RedirectToAction(arrMenu[1], arrMenu[0]);
                }
                else
                {
                    return RedirectToAction("Login", "Account");
                }
            }
        }

        /// <summary>
        /// Popups skip the role check and timeout reset, setting only the URL values their views
        /// use.
        /// </summary>
        public ActionResult PopUpInputSN()
        {
            ViewBag.baseUrl = baseUrl;
            ViewBag.pathDir = pathDir;
            return View();
        }

        public ActionResult PopUpInputConsignment()
        {
            ViewBag.baseUrl = baseUrl;
            ViewBag.pathDir = pathDir;
            return View();
        }

        public ActionResult PopUpInboundAtStore()
        {
            ViewBag.baseUrl = baseUrl;
            ViewBag.pathDir = pathDir;
            return View();
        }

        public ActionResult TireScrap()
        {
            Session.Timeout = sessionTime;

            ViewBag.menu = "Workshop";
            ViewBag.submenu = "Tyre Scrap";
            ViewBag.baseUrl = baseUrl;
            ViewBag.pathDir = pathDir;
            ViewBag.menu_icon = "workshop.png";

            ViewBag.User_Id = User.Identity.GetIdUser();

            string strCurMenu = "TireScrap";
            object objRole = Session["RoleId"];
            string strRoleId = "";
            if (objRole != null)
            {
                strRoleId = objRole.ToString();
            }
            else
            {
                strRoleId = "nothing";
            };
            List<string> listRoleMenu = getRoleMenu(strRoleId);
            bool bCurMenu = listRoleMenu.Contains(strCurMenu);
            // This is the same gate as UserLog, with "TireScrap" as the menu name to find.
            if (bCurMenu)
            {
                return View();
            }
            else
            {
                if (listRoleMenu.Count > 1)
                {
                    string strMenu = getOneMenuName(User.Identity.GetUserId());
                    string[] arrMenu = strMenu.Split('/');
                    return RedirectToAction(arrMenu[1], arrMenu[0]);
                }
                else
                {
                    return RedirectToAction("Login", "Account");
                }
            }
        }
    }
}
