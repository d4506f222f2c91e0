using System.Web;
using System.Web.Mvc;
using RFID_TMS.Models;
using Microsoft.AspNet.Identity;
using Newtonsoft.Json;
using System.Data.SqlClient;
using Dapper;
using System.Dynamic;

namespace RFID_TMS.Controllers
{
    public partial class ReportController : Controller
    {
    }
}
