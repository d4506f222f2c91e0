/*
 * Serves the application's home pages and reads user records from the database. Index turns the
 * user's default-page setting into a report number that the view reads, and BackToLogin sends
 * posted requests back to Index. About and Contact set a message and are only reachable by
 * signed-in users. getDataUsers is a static helper that runs one SQL query and returns the rows as
 * a DataTable.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Net.Http;
using RFID_TMS.Models;
using Newtonsoft.Json;
using System.Data.SqlClient;
using System.Configuration;
using System.Data;

namespace RFID_TMS.Controllers
{
    public class HomeController : Controller
    {
        private string baseUrl = ConfigurationManager.AppSettings["baseurl"];
        /// <summary>
        /// Each of "1" to "4" maps to the same number, and any other value, including null or
        /// empty, falls back to 1. For example, "3" gives 3 and "7" gives 1.
        /// </summary>
        public ActionResult Index()
        {
            if (VariableGlobal.UserDefaultPage == "1")//Transaction History
            {
                ViewBag.UserAksesReport = 1;
            }

            else if (VariableGlobal.UserDefaultPage == "2") // Card Status
            {
                ViewBag.UserAksesReport = 2;
            }
            else if (VariableGlobal.UserDefaultPage == "3") // Access History
            {
                ViewBag.UserAksesReport = 3;
            }
            else if (VariableGlobal.UserDefaultPage == "4")
            {
                ViewBag.UserAksesReport = 4;
            }
            else //no default page set: fall back to Transaction History
            {
                ViewBag.UserAksesReport = 1;
            }
            return View();
        }

        /// <summary>
        /// Answers only POST, and re-runs Index so the report number is chosen again.
        /// </summary>
        [HttpPost]
        public ActionResult BackToLogin()
        {
            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// Authorize turns away unauthenticated requests before the method body runs.
        /// </summary>
        [Authorize]
        public ActionResult About()
        {
            ViewBag.Message = "Your application description page.";

            return View();
        }

        [Authorize]
        public ActionResult Contact()
        {
            ViewBag.Message = "Your contact page.";

            return View();
        }

        /// <summary>
        /// Returns every user. A null JobPosition or Phone comes back as '-'. The LEFT JOIN keeps
        /// users with no matching role row, so a user with role '1' shows RoleId '1' and any other
        /// user shows '0'.
        /// </summary>
        public static DataTable getDataUsers(string id = "-")
        {
            DataTable dtResult = new DataTable("TMS");
            string qSQL = " select a.id,a.email,a.name,Job_Position=isnull(a.JobPosition,'-'),Phone=isnull(a.Phone,'-'),a.UserId, RoleId=isnull(z.RoleId,'0')" + Environment.NewLine;
            qSQL = qSQL + "from AspNetUsers a " + Environment.NewLine;
            qSQL = qSQL + "LEFT JOIN ZUSER_ROLES z on a.Id=z.Id and z.RoleId='1' " + Environment.NewLine;

            SqlConnection myConnection = new SqlConnection();
            myConnection.ConnectionString = ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;

            SqlCommand myCommand = new SqlCommand();
            myCommand.CommandText = qSQL;
            myCommand.Connection = myConnection;

            // The adapter builds the table's columns from the query's aliases, such as
            // Job_Position and RoleId.
            SqlDataAdapter da = new SqlDataAdapter(myCommand);

            myConnection.Open();
            da.Fill(dtResult);
            myConnection.Close();

            return dtResult;
        }
    }
}
