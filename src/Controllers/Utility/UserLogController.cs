/*
 * Renders the User Log page, filling ViewBag with the page titles and the signed-in user's profile
 * fields taken from HomeController.getDataUsers.
 */
using System;
using System.Web;
using System.Web.Mvc;
using Microsoft.AspNet.Identity;

namespace RFID_TMS.Controllers.Utility
{
    public class UserLogController : Controller
    {
        // GET: UserLog
        public ActionResult Index()
        {
            ViewBag.submenu = "User Log ";
            ViewBag.menu = "User Log";

            // Columns are read by position 1 to 5. If several rows come back, the last one wins;
            // if none come back, the profile fields stay unset.
            foreach (System.Data.DataRow row in HomeController.getDataUsers(User.Identity.GetUserId()).Rows)
            {
                ViewBag.Email = row[1].ToString().Trim();
                ViewBag.Name  = row[2].ToString().Trim();
                ViewBag.Job_Position = row[3].ToString().Trim();
                ViewBag.Phone = row[4].ToString().Trim();
                ViewBag.User_Id = row[5].ToString().Trim();
            }
            return View();
        }
    }
}
