/*
 * Serves the query page and runs SQL text sent in the request against the DefaultConnection
 * database, returning the rows as JSON. Index fills the page's ViewBag from the signed-in user's
 * record. getResultQuery rewrites the incoming text, runs it through Dapper on the controller's
 * connection, and reports either the rows or the exception message.
 */
using Microsoft.AspNet.Identity;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using RFID_TMS.Dal;
using System.Configuration;
using Dapper;
using RFID_TMS.Models;



namespace RFID_TMS.Controllers
{
    [Authorize]
    public class QueryController : Controller
    {
        /// <summary>
        /// Dapper opens this connection if it is closed and closes it again after the query, so no
        /// explicit Open is needed before use.
        /// </summary>
        private SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ToString());

        public ActionResult Index()
        {
            ViewBag.submenu = "Query";
            ViewBag.menu = "NCI";

            // If more than one row comes back, each pass overwrites the ViewBag values, so the
            // last row wins; with no rows they stay unset.
            DataTable data = HomeController.getDataUsers(User.Identity.GetUserId());

            foreach (DataRow dr in data.Rows)
            {
                ViewBag.Email = dr[1].ToString().Trim();
                ViewBag.Name = dr[2].ToString().Trim();
                ViewBag.Job_Position = dr[3].ToString().Trim();
                ViewBag.Phone = dr[4].ToString().Trim();
                ViewBag.User_Id = dr[5].ToString().Trim();
            }

            return View();
        }

        [HttpGet]
        public ActionResult getResultQuery(string id)
        {
            var message = "";
            var success = false;

            try {
                // Every @ becomes %, so name LIKE 'A@' runs as name LIKE 'A%'; as a result, the
                // text cannot carry @ variables.
                id = id.Replace("@", "%");

                id = VariableGlobal.SetReplaceCUDOPerationCommand(id);

                // Each row comes back as a dynamic object keyed by column name; a statement that
                // returns no rows gives an empty list.
                List<object> resultCon = con.Query(id).ToList();

                success = true;

                var result = Json(new { result = resultCon, message = message, success = success }, JsonRequestBehavior.AllowGet);

                return result;

            } catch (Exception ecx)
            {
                // Reached on any failure, including a null id; success stays false and result goes
                // out as an empty string.
                message = ecx.Message;
            }

            var errorResult = Json(new { result = "", message = message, success = success }, JsonRequestBehavior.AllowGet);
            return errorResult;
            
        }
    }
}
