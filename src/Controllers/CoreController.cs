/*
 * Serves the Index action, which renders the view named after the action, and holds an MTSContext
 * created with each controller instance.
 */
using System;
using System.Web.Script.Serialization;
using System.Xml.Serialization;
using System.Web.Mvc;
using RFID_TMS.Models;
using RFID_TMS.Dal;
using Dapper;
using System.Web.Configuration;
using System.Data.SqlClient;
using System.Data.OleDb;

namespace RFID_TMS.Controllers
{
    public class CoreController : Controller
    {
        /// <summary>
        /// MVC normally builds a new controller for each request, so each request gets its own
        /// context.
        /// </summary>
        private readonly MTSContext _context = new MTSContext();

        // GET: Core
        public ActionResult Index()
        {
            return View();
        }
    }
}
