using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Dapper;
using Microsoft.AspNet.Identity;
using Newtonsoft.Json;
using RFID_TMS.Models;
using RFID_TMS.Models.Extensions;

namespace RFID_TMS.Controllers
{
    public partial class MasterController : Controller
    {
        #region Schedule

        /// <summary>
        /// Shows the schedule page only when the user's role includes the "Schedule" menu.
        /// </summary>
        public ActionResult Schedule()
        {
            // Only Schedule sets the session timeout when the page is opened.
            Session.Timeout = sessionTime;
            ViewBag.menu = "Master Data";
            ViewBag.submenu = "Schedule";
            ViewBag.baseUrl = baseUrl;
            ViewBag.pathDir = pathDir;
            ViewBag.menu_icon = "masterdata_w.png";
            ViewBag.User_Id = User.Identity.GetIdUser();

            string name = "Schedule";

            object RoleId = Session["RoleId"];
            string roleId = "";
            if (RoleId != null)
            {
                roleId = RoleId.ToString();
            }
            else
            {
                // When the session holds no role, "nothing" is passed so getRoleMenu always
                // receives a non-null role id.
                roleId = "nothing";
            }

            var menuList = getRoleMenu(roleId); //memanggil function get role menu. menampilkan daftar menu berdasarkan masing-masing role

            // The check needs an exact menu name, so "Schedule" must match the role's menu entry,
            // not the submenu label.
            bool cekMenu = menuList.Contains(name); //cek apakah schedule terdapat pada menu role

            if (cekMenu) //jika menu terdapat pada menu role
            {
                return View();
            }
            else
            {
                //cek apakah user memiliki menu lebih dari satu
                if (menuList.Count > 1)
                {
                    //menampilkan menu pertama
                    string uri = getOneMenuName(User.Identity.GetUserId());
                    // The menu address is expected in "Controller/Action" form, so split[0] is the
                    // controller and split[1] the action. For example, "Master/TeamSchedule"
                    // redirects to the TeamSchedule action of MasterController.
                    string[] split = uri.Split(new char[] { '/' });
                    return RedirectToAction(split[1], split[0]);
                }
                else
                {
                    // A role with one menu or none goes back to the sign-in page instead of being
                    // redirected.
                    return RedirectToAction("Login", "Account");
                }
            }
        }
        #endregion

        #region Schedule Employee
        /// <summary>
        /// Unlike Schedule, a user without access is always sent to their first menu, with no
        /// sign-in fallback.
        /// </summary>
        public ActionResult ScheduleEmployee()
        {
            ViewBag.menu = "Master Data";
            ViewBag.submenu = "Schedule Employee";
            ViewBag.baseUrl = baseUrl;
            ViewBag.pathDir = pathDir;
            ViewBag.menu_icon = "masterdata_w.png";
            ViewBag.User_Id = User.Identity.GetIdUser();


            // This menu name has no space, unlike the submenu label shown on the page.
            var menuName = "ScheduleEmployee";

            // A missing RoleId falls back to "nothing", the same as in Schedule.
            var menuList = getRoleMenu((Session["RoleId"] ?? "nothing").ToString()); //memanggil function get role menu. menampilkan daftar menu berdasarkan masing-masing role


            bool cekMenu = menuList.Contains(menuName); //cek apakah schedule employee terdapat pada menu role

            if (cekMenu) //jika menu terdapat pada menu role
            {
                return View();
            }
            else
            {
                //menampilkan menu pertama
                string uri = getOneMenuName(User.Identity.GetUserId());
                string[] split = uri.Split(new char[] { '/' });
                return RedirectToAction(split[1], split[0]);
            }
        }
        #endregion

        #region Team Schedule

        public ActionResult TeamSchedule()
        {
            ViewBag.menu = "Master Data";
            ViewBag.submenu = "Team Schedule";
            ViewBag.baseUrl = baseUrl;
            ViewBag.pathDir = pathDir;
            ViewBag.menu_icon = "masterdata_w.png";
            ViewBag.User_Id = User.Identity.GetIdUser();

            var menuName = "TeamSchedule";
            var menuList = getRoleMenu((Session["RoleId"] ?? "nothing").ToString()); //memanggil function get role menu. menampilkan daftar menu berdasarkan masing-masing role

            bool cekMenu = menuList.Contains(menuName); //cek apakah team schedule terdapat pada menu role

            if (cekMenu) //jika menu terdapat pada menu role            
                return View();
            
            else
            {
                //menampilkan menu pertama
                string uri = getOneMenuName(User.Identity.GetUserId());
                string[] split = uri.Split(new char[] { '/' });
                return RedirectToAction(split[1], split[0]);
            }           
        }
        #endregion
    }
}
