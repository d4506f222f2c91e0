/*
 * Serves three Master Data pages that share one access gate: each action sets the view-bag values
 * the comment calls the active menu, reads the role id from session, asks getRoleMenu for that
 * role's menu names, and renders its view only when its own page name is in that list. When the
 * name is missing, a list of more than one entry sends the user to the menu from getOneMenuName,
 * and a shorter list sends them to login. EmployeesTeam and Teams also reset the session timeout
 * first; Employees does not.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using RFID_TMS.Models.Extensions;
using RFID_TMS.Models;
using Microsoft.AspNet.Identity;
using System.Net.Http;
using Newtonsoft.Json;

namespace RFID_TMS.Controllers
{
    public partial class MasterController : Controller
    {
        public ActionResult Employees()
        {
            //send var menu active
            ViewBag.menu = "Master Data";
            ViewBag.submenu = "Employees";
            ViewBag.baseUrl = baseUrl;
            ViewBag.pathDir = pathDir;
            ViewBag.menu_icon = "masterdata_w.png";
            ViewBag.User_Id = User.Identity.GetIdUser();
            string forcheck = "Employees";
            // The role is read from session, not from the identity, so a missing session entry is
            // replaced below by the literal "nothing" and getRoleMenu always gets a non-null key.
            object sessionrole = Session["RoleId"];
            string rol = "";
            if (sessionrole != null)
            {
                rol = sessionrole.ToString();
            }
            else
            {
                rol = "nothing";
            }
            List<string> cekrole = getRoleMenu(rol);
            // Contains is an exact, case-sensitive match, so forcheck must equal the menu name
            // exactly as getRoleMenu returns it.
            bool resultcek = cekrole.Contains(forcheck);
            if (resultcek)
            {
                return View();
            }
            else
            {
                // Only a list of two or more entries redirects to another menu; a list with one
                // entry, or none, falls through to the login page.
                if (cekrole.Count > 1)
                {
                    string menunow = getOneMenuName(User.Identity.GetUserId());
                    // The menu name is read as "Controller/Action", so "Master/Teams" splits to
                    // ["Master","Teams"] and redirects to action Teams on controller Master.
                    string[] controller = menunow.Split('/');
                    return RedirectToAction(controller[1], controller[0]);
                }
                else
                {
                    return RedirectToAction("Login", "Account");
                }
            }
        }

        public ActionResult EmployeesTeam()
        {
            // Resets this session's idle timeout, in minutes, to sessionTime on each visit to this
            // page.
            Session.Timeout = sessionTime;
            //send var menu active
            ViewBag.menu = "Master Data";
            ViewBag.submenu = "Team";
            ViewBag.baseUrl = baseUrl;
            ViewBag.pathDir = pathDir;
            ViewBag.menu_icon = "masterdata_w.png";
            ViewBag.User_Id = User.Identity.GetIdUser();
            // The access name differs from the submenu label "Team" set above; only forcheck
            // decides whether the view is shown.
            string forcheck = "EmployeesTeam";
            object sessionrole = Session["RoleId"];
            string rol = "";
            if (sessionrole != null)
            {
                rol = sessionrole.ToString();
            }
            else
            {
                rol = "nothing";
            }
            List<string> cekrole = getRoleMenu(rol);
            bool resultcek = cekrole.Contains(forcheck);
            if (resultcek)
            {
                return View();
            }
            else
            {
                if (cekrole.Count > 1)
                {
                    string menunow = getOneMenuName(User.Identity.GetUserId());
                    string[] controller = menunow.Split('/');
                    return RedirectToAction(controller[1], controller[0]);
                }
                else
                {
                    return RedirectToAction("Login", "Account");
                }
            }
        }

        public ActionResult Teams()
        {
            Session.Timeout = sessionTime;
            //send var menu active
            ViewBag.menu = "Master Data";
            ViewBag.submenu = "Teams";
            ViewBag.baseUrl = baseUrl;
            ViewBag.pathDir = pathDir;
            ViewBag.menu_icon = "masterdata_w.png";
            ViewBag.User_Id = User.Identity.GetIdUser();

            string forcheck = "Teams";

            object sessionrole = Session["RoleId"];
            string rol = "";
            if (sessionrole != null)
            {
                rol = sessionrole.ToString();
            }
            else
            {
                rol = "nothing";
            }

            // Same gate as the two actions above, checked against the page name "Teams".
            List<string> cekrole = getRoleMenu(rol);
            bool resultcek = cekrole.Contains(forcheck);

            if (resultcek)
            {
                return View();
            }
            else
            {
                if (cekrole.Count > 1)
                {
                    string menunow = getOneMenuName(User.Identity.GetUserId());
                    // The same "Controller/Action" split applies: a name without a slash leaves
                    // controller[1] out of range.
                    string[] controller = menunow.Split('/');
                    return RedirectToAction(controller[1], controller[0]);
                }
                else
                {
                    return RedirectToAction("Login", "Account");
                }

            }


        }
    }
}
