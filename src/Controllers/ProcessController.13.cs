using System.Web.Script.Serialization;
using System.Xml.Serialization;
using System.Web.Mvc;
using RFID_TMS.Models;
using RFID_TMS.Dal;
using System.Data.SqlClient;
using Dapper;
using System.Web.UI;

namespace RFID_TMS.Controllers
{
    public partial class ProcessController : Controller
    {
    }
}
