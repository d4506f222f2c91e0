/*
 * Serves three Master Data pages, Department, Group and Group Employee, through one repeated
 * pattern. Each action sets the session timeout and the ViewBag values the layout reads, then
 * loads the menu names allowed for the session's role through getRoleMenu. If the action's own
 * name is in that list, its view is rendered. Otherwise the user is sent to a page chosen by
 * getOneMenuName, or to the login page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Microsoft.AspNet.Identity;
using RFID_TMS.Models.Extensions;
namespace RFID_TMS.Controllers
{
    public partial class MasterController : Controller
    {
        public ActionResult Department()
        {
            Session.Timeout = sessionTime;
            ViewBag.menu = "Master Data";
            ViewBag.submenu = "Department";
            ViewBag.baseUrl = baseUrl;
            ViewBag.pathDir = pathDir;
            ViewBag.menu_icon = "masterdata_w.png";
            // ViewBag.User_Id comes from the GetIdUser extension, while the redirect lookup below
            // uses the Identity GetUserId value.
            ViewBag.User_Id = User.Identity.GetIdUser();
            string actionName = "Department";
            var RoleId = Session["RoleId"];
            string roleid = "";
            // A missing RoleId becomes the literal "nothing", which getRoleMenu receives like any
            // other role id.
            if (RoleId != null){roleid = RoleId.ToString(); } else { roleid = "nothing"; }
            List<string> menuname = getRoleMenu(roleid);
            // Access is granted only when a menu entry matches actionName exactly, not the submenu
            // label.
            bool hasRights = menuname.Contains(actionName);
            if (hasRights == true)
            {
                return View();
            }
            else
            {
                // Only a role with two or more menu entries is redirected elsewhere; for example,
                // a list holding just "Group" has Count 1 when Department is requested, so that
                // user goes to Login.
                if (menuname.Count > 1)
                {
                    string roleidlist = getOneMenuName(User.Identity.GetUserId());
                    // The first '/' segment is used as the controller and the second as the
                    // action, so "Master/Group" would open Group on Master.
                    string[] roleidlistnames = roleidlist.Split('/');
                    return RedirectToAction(roleidlistnames[1], roleidlistnames[0]); 
                }
                else
                {
                    return RedirectToAction("Login", "Account");
                }
            }
        }
        /// <summary>
        /// Same flow as Department, checking the "Group" menu entry.
        /// </summary>
        public ActionResult Group()
        {
            Session.Timeout = sessionTime;
            ViewBag.menu = "Master Data";
            ViewBag.submenu = "Group";
            ViewBag.baseUrl = baseUrl;
            ViewBag.pathDir = pathDir;
            ViewBag.menu_icon = "masterdata_w.png";
            ViewBag.User_Id = User.Identity.GetIdUser();
            string actionName = "Group";
            var RoleId = Session["RoleId"];
            string roleid = "";
            if (RoleId != null){roleid = RoleId.ToString(); } else { roleid = "nothing"; }
            List<string> menuname = getRoleMenu(roleid);
            bool hasRights = menuname.Contains(actionName);
            if (hasRights == true)
            {
                return View();
            }
            else
            {
                if (menuname.Count > 1)
                {
                    string roleidlist = getOneMenuName(User.Identity.GetUserId());
                    string[] roleidlistnames = roleidlist.Split('/');
                    return RedirectToAction(roleidlistnames[1], roleidlistnames[0]);
                }
                else
                {
                    return RedirectToAction("Login", "Account");
                }
            }
        }
        /// <summary>
        /// The submenu label here has a space, but the rights check uses "GroupEmployee" without
        /// one.
        /// </summary>
        public ActionResult GroupEmployee()
        {
            Session.Timeout = sessionTime;
            ViewBag.menu = "Master Data";
            ViewBag.submenu = "Group Employee";
            ViewBag.baseUrl = baseUrl;
            ViewBag.pathDir = pathDir;
            ViewBag.menu_icon = "masterdata_w.png";
            ViewBag.User_Id = User.Identity.GetIdUser();
            string actionName = "GroupEmployee";
            var RoleId = Session["RoleId"];
            string roleid = "";
            if (RoleId != null){roleid = RoleId.ToString(); } else { roleid = "nothing"; }
            List<string> menuname = getRoleMenu(roleid);
            bool hasRights = menuname.Contains(actionName);
            if (hasRights == true)
            {
                return View();
            }
            else
            {
                if (menuname.Count > 1)
                {
                    string roleidlist = getOneMenuName(User.Identity.GetUserId());
                    string[] roleidlistnames = roleidlist.Split('/');
                    return RedirectToAction(roleidlistnames[1], roleidlistnames[0]);
                }
                else
                {
                    return RedirectToAction("Login", "Account");
                }
            }
        }

    }
    
}
