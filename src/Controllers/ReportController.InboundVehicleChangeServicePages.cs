/*
 * Four report pages share one access check. Each action sets the session timeout and the layout
 * values in ViewBag, reads the role id from Session, and asks getRoleMenu for the page names that
 * role may open. If the action's own page name is in that list, the view renders. Otherwise, a
 * list with more than one entry sends the user to the controller and action returned by
 * getOneMenuName, and a shorter list sends them to the login page. The actions differ only in the
 * submenu label and the page name they check.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using RFID_TMS.Models;
using System.Net.Http;
using Microsoft.AspNet.Identity;
using Newtonsoft.Json;
using System.Web.UI;
using Dapper;

namespace RFID_TMS.Controllers
{
    public partial class ReportController : Controller
    {
        public ActionResult RepInbound()
        {
            // Session.Timeout is counted in minutes, and setting it on each request applies
            // sessionTime to the rest of the session.
            Session.Timeout = sessionTime;
            ViewBag.submenu = "Report Inbound";
            ViewBag.menu = "Reports";
            ViewBag.baseUrl = baseUrl;
            ViewBag.pathDir = pathDir;
            
            ViewBag.menu_icon = "report.png";
            // This must match an entry from getRoleMenu exactly, because List.Contains compares
            // strings ordinally and case-sensitively.
            string menuPage = "RepInbound";
            object objRoleId = Session["RoleId"];
            string roleId = "";
            if (objRoleId != null)
            {
                roleId = objRoleId.ToString();
            }
            else
            {
                // A session without RoleId passes the literal "nothing" instead of null, so
                // getRoleMenu always receives a string.
                roleId = "nothing";
            }


            List<string> pageMenu = getRoleMenu(roleId);

            bool statusMenu = pageMenu.Contains(menuPage);
            if (statusMenu)
            {
                return View();
            }
            else
            {
                // The test is Count > 1, so exactly one entry takes the login branch like an empty
                // list. For example, on RepChangeVehicle a list of ["RepInbound"] fails Contains,
                // has Count 1, and goes to Account/Login.
                if(pageMenu.Count>1)
                {
                   
                    // The fallback target is looked up by the signed-in user's Identity id, not by
                    // the role id read above, so the two lookups use different keys.
                    var firstMenu = this.getOneMenuName(User.Identity.GetUserId());
                    string[] controllerAction = firstMenu.Split('/');
                    // getOneMenuName must return "Controller/Action", with the controller first
                    // and the action second; a value with no '/' leaves controllerAction[1] out of range and
                    // throws.
                    return RedirectToAction(controllerAction[1], controllerAction[0]);
                }
                else
                {
                    // Reached with zero or one permitted page names; RedirectToAction takes the
                    // action first and the controller second.
                    return RedirectToAction("Login", "Account");
                }

               
            }

            
        }

        public ActionResult RepChangeVehicle()
        {
            Session.Timeout = sessionTime;
            ViewBag.submenu = "Report Change Vehicle";
            ViewBag.menu = "Reports";
            ViewBag.baseUrl = baseUrl;
            ViewBag.pathDir = pathDir;
            
            ViewBag.menu_icon = "report.png";
            // Only this name takes part in the check; the ViewBag.submenu label above is display
            // text and is never compared.
            string menuPage = "RepChangeVehicle";
            object objRoleId = Session["RoleId"];
            string roleId = "";
            if (objRoleId != null)
            {
                roleId = objRoleId.ToString();
            }
            else
            {
                roleId = "nothing";
            }
            List<string> pageMenu = getRoleMenu(roleId);

            bool statusMenu = pageMenu.Contains(menuPage);
            if (statusMenu)
            {
                return View();
            }
            else
            {
                // With ["RepInbound", "RepServiceMaintenance"], Contains fails, Count is 2, and
                // the redirect below runs.
                if(pageMenu.Count>1)

                {
                    var firstMenu = this.getOneMenuName(User.Identity.GetUserId());
                    // The value is split as controller/action; a result without '/' makes controllerAction[1]
                    // throw.
                    string[] controllerAction = firstMenu.Split('/');
                    return RedirectToAction(controllerAction[1], controllerAction[0]);
                }
                else
                {
                    // Reached when the role has no permitted page or a single one that is not
                    // RepChangeVehicle.
                    return RedirectToAction("Login", "Account");
                }
                
            }

            
        }

        public ActionResult RepServiceMaintenance()
        {
            Session.Timeout = sessionTime;
            ViewBag.submenu = "Report Service and Maintenance";
            ViewBag.menu = "Reports";
            ViewBag.baseUrl = baseUrl;
            ViewBag.pathDir = pathDir;
            
            ViewBag.menu_icon = "report.png";
            // The check is identical to RepInbound's; only this page name and the submenu label
            // change.
            string menuPage = "RepServiceMaintenance";
            object objRoleId = Session["RoleId"];
            string roleId = "";
            if (objRoleId != null)
            {
                roleId = objRoleId.ToString();
            }
            else
            {
                roleId = "nothing";
            }
            List<string> pageMenu = getRoleMenu(roleId);

            bool statusMenu = pageMenu.Contains(menuPage);
            if (statusMenu)
            {
                return View();
            }
            else
            {
                // As in the other actions, a single permitted page that is not this one falls
                // through to login rather than being redirected to.
                if(pageMenu.Count>1)

                {
                    var firstMenu = this.getOneMenuName(User.Identity.GetUserId());
                    // The value is split as controller/action; a result without '/' makes controllerAction[1]
                    // throw.
                    string[] controllerAction = firstMenu.Split('/');
                    return RedirectToAction(controllerAction[1], controllerAction[0]);
                }
                else
                {
                    return RedirectToAction("Login", "Account");
                }
                
            }

           
        }

        public ActionResult RepMaintenanceSchedule()
        {
            Session.Timeout = sessionTime;
            ViewBag.submenu = "Report Sch. Maintenance";
            ViewBag.menu = "Reports";
            ViewBag.baseUrl = baseUrl;
            ViewBag.pathDir = pathDir;
            
            ViewBag.menu_icon = "report.png";
            // Matches the page key "RepMaintenanceSchedule", while the user sees the shorter label
            // "Report Sch. Maintenance".
            string menuPage = "RepMaintenanceSchedule";
            object objRoleId = Session["RoleId"];
            string roleId = "";
            if (objRoleId != null)
            {
                roleId = objRoleId.ToString();
            }
            else
            {
                roleId = "nothing";
            }
            List<string> pageMenu = getRoleMenu(roleId);

            bool statusMenu = pageMenu.Contains(menuPage);
            if (statusMenu)
            {
                return View();
            }
            else
            {
                if(pageMenu.Count>1)

                {
                    // getOneMenuName is called only in this branch, so users who pass the Contains
                    // check never trigger that lookup.
                    var firstMenu = this.getOneMenuName(User.Identity.GetUserId());
                    // The value is split as controller/action; a result without '/' makes controllerAction[1]
                    // throw.
                    string[] controllerAction = firstMenu.Split('/');
                    return RedirectToAction(controllerAction[1], controllerAction[0]);
                }
                else
                {
                    // Same login fallback as the other three actions for zero or one permitted
                    // pages.
                    return RedirectToAction("Login", "Account");
                }
                
            }

            
        }
    }
}
