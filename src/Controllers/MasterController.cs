/*
 * Serves the master-data pages (Location, Tyre, system settings) and a JSON endpoint for length of
 * service. Each page action fills ViewBag values for the layout and reads the role id from
 * Session. It then asks getRoleMenu for that role's menu names. The view renders only when the
 * page's own name is in that list. Otherwise the action redirects to a menu path from
 * getOneMenuName, or to the login page.
 */
using RFID_TMS.Models.Extensions;
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using RFID_TMS.Models;
using Microsoft.AspNet.Identity;
using System.Resources;

namespace RFID_TMS.Controllers
{
    [Authorize]
    public partial class MasterController : Controller
    {


        /// <summary>
        /// Returns an empty string when the model has no errors.
        /// </summary>
        private string GetErrorsStr()
        {
            string errors = "";

            foreach (ModelState modelState in ModelState.Values)
            {
                if (modelState.Errors.Count > 0)
                {
                    // Each entry with errors overwrites the previous value, so the result is the
                    // first message of the last invalid entry. For example, if both Name and Code
                    // fail, only Code's first message is returned.
                    errors = modelState.Errors[0].ErrorMessage;
                }
            }

            return errors;
        }

        ///*INI untuk Menu Master DATA*/
        public ActionResult Location()
        {
            Session.Timeout = sessionTime;
            ViewBag.menu = "Master Data";
            ViewBag.submenu = "Location";
            ViewBag.baseUrl = baseUrl;
            ViewBag.pathDir = pathDir;
            ViewBag.menu_icon = @"masterdata_w.png";
            ViewBag.User_Id = User.Identity.GetIdUser();

            string Location = "Location";
            var RoleId = Session["RoleId"];
            string RoleMenu = "";
            if (RoleId != null)
            {
                RoleMenu = RoleId.ToString();
            }
            else
            {
                RoleMenu = "nothing";
            }
            var listRoleMenu = getRoleMenu(RoleMenu);
            // The page is shown only when the role's menu list contains exactly "Location".
            bool isMenu = listRoleMenu.Contains(Location);
            if (isMenu == true)
            {
                return View();
            }
            else
            {
                // With zero or one menu entries the user is sent to login instead of another page.
                if (listRoleMenu.Count > 1)//another menu to direct
                {
                    var result = this.getOneMenuName(User.Identity.GetUserId());
                    // The path is split on '/' with the controller first and the action second;
                    // for example "Master/Tire" runs Tire on Master.
                    var MenuStr = result.Split('/');
                    return RedirectToAction(MenuStr[1], MenuStr[0]);
                }
                else
                {
                    return RedirectToAction("Login", "Account");
                }
            }

        }
        /*INI untuk Menu Sistem Setting*/
        public ActionResult SysSetting()
        {

            ViewBag.submenu = "Sys Setting";
            ViewBag.menu = "Master";
            ViewBag.menu_icon = @"users_c.png";
            ViewBag.pathDir = pathDir;


            string SysSetting = "SysSetting";
            // A missing RoleId (an expired session) is looked up as "nothing", as on Location and Tire.
            var listRoleMenu = getRoleMenu((Session["RoleId"] ?? "nothing").ToString());
            bool isMenu = listRoleMenu.Contains(SysSetting);
            if (isMenu == true)
            {
                return View();
            }
            else
            {
                // Unlike Location and Tire, there is no menu-count check here, so the redirect to
                // getOneMenuName's path is always taken.
                var result = this.getOneMenuName(User.Identity.GetUserId());
                var MenuStr = result.Split('/');
                return RedirectToAction(MenuStr[1], MenuStr[0]);
            }

        }


        public ActionResult getMasakerja(string tgl_masuk)
        {
            try
            {
                // Parsing uses the server's current culture; a string that does not parse throws
                // and is reported by the catch below.
                int year = Convert.ToDateTime(tgl_masuk).Year;
                int month = Convert.ToDateTime(tgl_masuk).Month;
                int day = Convert.ToDateTime(tgl_masuk).Day;


                // Rebuilding from year, month and day drops any time part of the parsed value.
                DateTime birthday = new DateTime(year, month, day);
                DateTime today = DateTime.Today;


                Age age = new Age(birthday, today);
                // Builds text such as "2 Tahun 3 Bulan 5 Hari" from Age's Years, Months and Days
                // between the start date and today.
                string masakerja = age.Years + " Tahun " + age.Months + " Bulan " + age.Days + " Hari";

                return Json(new { result = true, error = "", masakerja }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                // Failures still return a normal JSON response, with result false and the
                // exception message, so callers must check result.
                return Json(new { result = false, error = ex.Message, masakerja = "" }, JsonRequestBehavior.AllowGet);
            }
        }



        /*TYRE DATA*/
        public ActionResult Tire()
        {
            Session.Timeout = sessionTime;
            ViewBag.menu = "Master Data";
            ViewBag.submenu = "Tyre";
            ViewBag.baseUrl = baseUrl;
            ViewBag.pathDir = pathDir;
            ViewBag.menu_icon = @"masterdata_w.png";
            ViewBag.User_Id = User.Identity.GetIdUser();

            string Tire = "Tire";
            var RoleId = Session["RoleId"];
            string RoleMenu = "";
            if (RoleId != null)
            {
                RoleMenu = RoleId.ToString();
            }
            else
            {
                RoleMenu = "nothing";
            }
            var listRoleMenu = getRoleMenu(RoleMenu);
            // Access to the Tyre page is tied to the menu name "Tire", not to the "Tyre" submenu
            // label.
            bool isMenu = listRoleMenu.Contains(Tire);
            if (isMenu == true)
            {
                return View();
            }
            else
            {
                // Same fallback as Location: another permitted menu when the list has more than
                // one entry, else login.
                if (listRoleMenu.Count > 1)//another menu to direct
                {
                    var result = this.getOneMenuName(User.Identity.GetUserId());
                    var MenuStr = result.Split('/');
                    return RedirectToAction(MenuStr[1], MenuStr[0]);
                }
                else
                {
                    return RedirectToAction("Login", "Account");
                }
            }

        }
    }
}
