/*
 * Three page actions share one access gate: each resets the session timeout, fills ViewBag with
 * menu labels, paths and the user id for the layout, then reads the role id from session and asks
 * getRoleMenu for that role's allowed menu names. The page renders only when the list contains the
 * action's own name. Otherwise the user is redirected to the first menu returned by
 * getOneMenuName, or to login when the list is too short.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Microsoft.AspNet.Identity;
using RFID_TMS.Models;
using RFID_TMS.Models.Extensions;

namespace RFID_TMS.Controllers
{
    public partial class ProcessController : Controller
    {
        /// <summary>
        /// Renders the view matching this action name, unlike the two checkpoint actions below.
        /// </summary>
        public ActionResult OutboundAtConsignment()
        {
            // Session.Timeout is in minutes, so each visit resets the session lifetime to
            // sessionTime.
            Session.Timeout = sessionTime;

            ViewBag.menu = "Warehouse";
            ViewBag.submenu = "Outbound";
            ViewBag.baseUrl = baseUrl;
            ViewBag.pathDir = pathDir;
            ViewBag.menu_icon = "utility_w.png";
            ViewBag.User_Id = this.User.Identity.GetIdUser();
            string menuUrl = "OutboundAtConsignment";
            // A missing role becomes the string "nothing" rather than null before the menu lookup.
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
            var lstMenu = getRoleMenu(roleId);

            // Contains matches the exact action name, so a menu entry spelled differently denies
            // access.
            bool isMenuExists = lstMenu.Contains(menuUrl);
            if (isMenuExists) return View();
            else
            {
                 // Only more than one menu entry leads to a redirect to the first menu; an empty
                 // or single-entry list goes to login.
                 if (lstMenu.Count > 1) 
                 {
                     string first_menu = getOneMenuName(this.User.Identity.GetUserId());
                     // The menu name is read as "Controller/Action", e.g.
                     // "Process/InboundInCheckPoint" gives controller "Process" and action
                     // "InboundInCheckPoint"; a name without '/' makes split[1] throw.
                     string[] split = first_menu.Split('/');

                     return RedirectToAction(split[1], split[0]);
                 } 
                 else 
                 {
                     return RedirectToAction( "Login", "Account");
                 }
            }

            
            
        } // OutboundAtConsignment
        /// <summary>
        /// Uses the same gate as above, with its own menu name and labels, but renders the shared
        /// "Outbound" view.
        /// </summary>
        public ActionResult OutboundInCheckPoint()
        {
            Session.Timeout = sessionTime;

            ViewBag.menu = "Checkpoint";
            ViewBag.submenu = "Outbound";
            ViewBag.baseUrl = baseUrl;
            ViewBag.pathDir = pathDir;
            ViewBag.menu_icon = "utility_w.png";
            ViewBag.User_Id = this.User.Identity.GetIdUser();
            string menuUrl = "OutboundInCheckPoint";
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
            var lstMenu = getRoleMenu(roleId);

            bool isMenuExists = lstMenu.Contains(menuUrl);
            if (isMenuExists) return View("Outbound");
            else
            {
                if (lstMenu.Count > 1)
                {
                    string first_menu = getOneMenuName(this.User.Identity.GetUserId());
                    string[] split = first_menu.Split('/');

                    return RedirectToAction(split[1], split[0]);
                }
                else
                {
                    return RedirectToAction("Login", "Account");
                }
            }
             
        } // OutboundInCheckPoint

         /// <summary>
         /// Renders the shared "Inbound" view once the role's menu list includes
         /// "InboundInCheckPoint".
         /// </summary>
         public ActionResult InboundInCheckPoint()
        {
            Session.Timeout = sessionTime;

            ViewBag.menu = "Checkpoint";
            ViewBag.submenu = "Inbound";
            ViewBag.baseUrl = baseUrl; 
            ViewBag.pathDir = pathDir;
            ViewBag.menu_icon = "utility_w.png";
            ViewBag.User_Id = this.User.Identity.GetIdUser();

            string menuUrl = "InboundInCheckPoint";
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
            var lstMenu = getRoleMenu(roleId);

            bool isMenuExists = lstMenu.Contains(menuUrl);
            if (isMenuExists) return View("Inbound");
            else
            {
                if (lstMenu.Count > 1)
                {
                    string first_menu = getOneMenuName(this.User.Identity.GetUserId());
                    string[] split = first_menu.Split('/');

                    return RedirectToAction(split[1], split[0]);
                }
                else
                {
                    return RedirectToAction("Login", "Account");
                }
            }
        }
       
} // end class
} // end namespace
