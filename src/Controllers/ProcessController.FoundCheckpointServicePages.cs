using Dapper;
using Microsoft.AspNet.Identity;
using Newtonsoft.Json;
using RFID_TMS.Models.Extensions;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Web.Mvc;

namespace RFID_TMS.Controllers
{
    public partial class ProcessController : Controller
    {
        // GET: Process
        public ActionResult TyreFoundInCheckpoint()
        {
            // The timeout is set again on every request, so opening this page resets the session
            // length to sessionTime.
            Session.Timeout = sessionTime;
            ViewBag.menu = "Checkpoint";
            ViewBag.submenu = "Statement Letter Tyre Found";
            ViewBag.baseUrl = baseUrl;
            ViewBag.pathDir = pathDir;
            ViewBag.menu_icon = "utility_w.png";
            ViewBag.User_Id = User.Identity.GetIdUser();

            string menuName = "TyreFoundInCheckpoint";
            object objSes = Session["RoleId"];  // Get Session
            string RoleId = "";
            if (objSes != null)
            {
                RoleId = objSes.ToString();  // If session RoleId have a value, it will save to variable Roles
            }
            else
            {
                // A role id of "nothing" is passed instead of null, so whatever menu list
                // getRoleMenu gives for it decides access for a user whose session has no RoleId.
                RoleId = "nothing";     // If session RoleId doesn't have a value
            }
            List<string> roleMenu = getRoleMenu(RoleId);
            bool hakAkses = roleMenu.Contains(menuName);

            if (hakAkses == true)
            {
                // The action name differs from the view name, so the view has to be named here.
                return View("TyreFound");
            }
            else
            {
                // A role list with exactly one entry, which is not this page, falls through to
                // login rather than being redirected.
                if (roleMenu.Count > 1)     // If user has another role and at least one other allowed menu
                {
                    // Get menu name to allocated page
                    string urlMenu = getOneMenuName(User.Identity.GetUserId());
                    // urlMenu must have the form "Controller/Action". For example,
                    // "Process/ServiceAndMaintenance" redirects to the ServiceAndMaintenance
                    // action of ProcessController. A value without '/' makes arrMenu[1] throw
                    // IndexOutOfRangeException.
                    string[] arrMenu = urlMenu.Split('/');
                    return RedirectToAction(arrMenu[1], arrMenu[0]);
                }
                else
                {
                    return RedirectToAction("Login", "Account");
                }
            }
        }

        public ActionResult ServiceAndMaintenance()
        {
            Session.Timeout = sessionTime;
            ViewBag.menu = "Workshop";
            ViewBag.submenu = "Service And Maintenance";
            ViewBag.baseUrl = baseUrl;
            ViewBag.pathDir = pathDir;
            ViewBag.menu_icon = "workshop.png";
            ViewBag.User_Id = User.Identity.GetIdUser();

            string menuName = "ServiceAndMaintenance";
            object objSes = Session["RoleId"];  // Get Session
            string RoleId = "";
            if (objSes != null)
            {
                RoleId = objSes.ToString();  // If session RoleId have a value, it will save to variable Roles
            }
            else
            {
                RoleId = "nothing";     // If session RoleId doesn't have a value
            }
            // The check uses the role kept in the session, but the redirect target below is looked
            // up by the identity's user id, so the two can disagree if the session role changes.
            List<string> roleMenu = getRoleMenu(RoleId);
            bool hakAkses = roleMenu.Contains(menuName);

            if (hakAkses == true)
            {
                return View();
            }
            else
            {
                if (roleMenu.Count > 1)     // If user has another role and at least one other allowed menu
                {
                    // Get menu name to allocated page
                    string urlMenu = getOneMenuName(User.Identity.GetUserId());
                    // As in the checkpoint pages, urlMenu must contain "Controller/Action", or
                    // indexing arrMenu[1] throws.
                    string[] arrMenu = urlMenu.Split('/');
                    return RedirectToAction(arrMenu[1], arrMenu[0]);
                }
                else
                {
                    return RedirectToAction("Login", "Account");
                }
            }
        }

        public ActionResult ServiceAndMaintenanceInCheckpoint()
        {
            Session.Timeout = sessionTime;
            ViewBag.menu = "Checkpoint";
            ViewBag.submenu = "Service And Maintenance";
            ViewBag.baseUrl = baseUrl;
            ViewBag.pathDir = pathDir;
            ViewBag.menu_icon = "utility_w.png";
            ViewBag.User_Id = User.Identity.GetIdUser();

            string menuName = "ServiceAndMaintenanceInCheckpoint";
            object objSes = Session["RoleId"];  // Get Session
            string RoleId = "";
            if (objSes != null)
            {
                RoleId = objSes.ToString();  // If session RoleId have a value, it will save to variable Roles
            }
            else
            {
                RoleId = "nothing";     // If session RoleId doesn't have a value
            }
            List<string> roleMenu = getRoleMenu(RoleId);
            bool hakAkses = roleMenu.Contains(menuName);

            if (hakAkses == true)
            {
                // This uses the same view as the workshop page. Only the ViewBag menu, submenu and
                // icon set above tell the two apart.
                return View("ServiceAndMaintenance");
            }
            else
            {
                if (roleMenu.Count > 1)     // If user has another role and at least one other allowed menu
                {
                    // Get menu name to allocated page
                    string urlMenu = getOneMenuName(User.Identity.GetUserId());
                    string[] arrMenu = urlMenu.Split('/');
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
