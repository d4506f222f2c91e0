using System;
using System.Collections.Generic;
using System.Web.Mvc;
using System.Data.SqlClient;
using RFID_TMS.Models;
using System.Web.Hosting;
using Microsoft.AspNet.Identity;
using System.Web.UI;

namespace RFID_TMS.Controllers
{
    [Authorize]
    public partial class ReportController : Controller
    {
        //
        // GET: /Report/
        public ActionResult Overview()
        {
            // session timeout
            Session.Timeout = sessionTime;

            // ViewBag values feed the shared report layout; each action sets the same menu and
            // icon and only the submenu title differs.
            ViewBag.submenu = "Overview";
            ViewBag.menu = "Reports";
            ViewBag.baseUrl = baseUrl;
            ViewBag.pathDir = pathDir;
            ViewBag.menu_icon = "report.png";

            string mn = "Overview";
            // A missing RoleId (such as an expired session) falls back to "nothing", so
            // getRoleMenu is still called with a non-null key.
            var result1 = Session["RoleId"];

            string a_mn = "";
            if (result1 != null)
            {
                a_mn = result1.ToString();
            }
            else { a_mn = "nothing"; }



            // Access depends on whether this action's name appears in the role's menu list; the
            // match is exact and case-sensitive.
            List<string> AllMenu1 = getRoleMenu(a_mn);
            bool isExist1 = AllMenu1.Contains(mn);

            if (isExist1 == true)
            {
                return View();
            }
            else
            {
                // A role with only one menu entry, or none, goes to login instead of being
                // redirected, so a lone entry that is not this page cannot cause a redirect loop
                // here.
                int count_mn_r1 = AllMenu1.Count;

                if (count_mn_r1 > 1)
                {
                    // The fallback page is looked up by the Identity user id, not by the session
                    // role used for the access check above.
                    var uname = User.Identity.GetUserId();
                    var childpath = this.getOneMenuName(uname);

                    // getOneMenuName must return "Controller/Action"; with no '/' the split has
                    // one element and the index below throws.
                    string[] chldpaths = childpath.Split('/');

                    // RedirectToAction takes the action first, so element 1 is the action and
                    // element 0 is the controller.
                    return RedirectToAction(chldpaths[1], chldpaths[0]);
                }
                else
                {
                    return RedirectToAction("Login", "Account");
                }
            }
        }


        /// <summary>
        /// Same access check and redirect rules as Overview, for the tyre report.
        /// </summary>
        public ActionResult RepTire()
        {
            // session timeout
            Session.Timeout = sessionTime;

            ViewBag.submenu = "Report Tyre";
            ViewBag.menu = "Reports";
            ViewBag.baseUrl = baseUrl;
            ViewBag.pathDir = pathDir;
            ViewBag.menu_icon = "report.png";

            // Must equal the menu name stored for this page, or every user is redirected away.
            string mn = "RepTire";
            var result1 = Session["RoleId"];

            string a_mn = "";
            if (result1 != null)
            {
                a_mn = result1.ToString();
            }
            else { a_mn = "nothing"; }



            List<string> AllMenu1 = getRoleMenu(a_mn);
            bool isExist1 = AllMenu1.Contains(mn);

            if (isExist1 == true)
            {
                return View();
            }
            else
            {
                int count_mn_r1 = AllMenu1.Count;

                if (count_mn_r1 > 1)
                {
                    var uname = User.Identity.GetUserId();
                    var childpath = this.getOneMenuName(uname);

                    string[] chldpaths = childpath.Split('/');

                    return RedirectToAction(chldpaths[1], chldpaths[0]);
                }
                else
                {
                    return RedirectToAction("Login", "Account");
                }
            }


        }

        /// <summary>
        /// Same access check and redirect rules as Overview, for the RFID registration report.
        /// </summary>
        public ActionResult RepRegister()
        {
            // session timeout
            Session.Timeout = sessionTime;

            ViewBag.submenu = "Report Tyre RFID Registration";
            ViewBag.menu = "Reports";
            ViewBag.baseUrl = baseUrl;
            ViewBag.pathDir = pathDir;
            ViewBag.menu_icon = "report.png";

            string mn = "RepRegister";
            var result1 = Session["RoleId"];

            string a_mn = "";
            if (result1 != null)
            {
                a_mn = result1.ToString();
            }
            else { a_mn = "nothing"; }



            List<string> AllMenu1 = getRoleMenu(a_mn);
            bool isExist1 = AllMenu1.Contains(mn);

            if (isExist1 == true)
            {
                return View();
            }
            else
            {
                int count_mn_r1 = AllMenu1.Count;

                if (count_mn_r1 > 1)
                {
                    var uname = User.Identity.GetUserId();
                    var childpath = this.getOneMenuName(uname);

                    string[] chldpaths = childpath.Split('/');

                    return RedirectToAction(chldpaths[1], chldpaths[0]);
                }
                else
                {
                    return RedirectToAction("Login", "Account");
                }
            }
        }

        /// <summary>
        /// Same access check and redirect rules as Overview, for the tyre change report.
        /// </summary>
        public ActionResult RepChangeTyre()
        {
            // session timeout
            Session.Timeout = sessionTime;

            ViewBag.submenu = "Report Change Tyre";
            ViewBag.menu = "Reports";
            ViewBag.baseUrl = baseUrl;
            ViewBag.pathDir = pathDir;
            ViewBag.menu_icon = "report.png";

            string mn = "RepChangeTyre";
            var result1 = Session["RoleId"];

            string a_mn = "";
            if (result1 != null)
            {
                a_mn = result1.ToString();
            }
            else { a_mn = "nothing"; }



            List<string> AllMenu1 = getRoleMenu(a_mn);
            bool isExist1 = AllMenu1.Contains(mn);

            if (isExist1 == true)
            {
                return View();
            }
            else
            {
                int count_mn_r1 = AllMenu1.Count;

                if (count_mn_r1 > 1)
                {
                    var uname = User.Identity.GetUserId();
                    var childpath = this.getOneMenuName(uname);

                    string[] chldpaths = childpath.Split('/');

                    return RedirectToAction(chldpaths[1], chldpaths[0]);
                }
                else
                {
                    return RedirectToAction("Login", "Account");
                }
            }

        }
    }
}
