using RFID_TMS.ViewModel;
using System.Web.Script.Serialization;
using System.Xml.Serialization;
using System.Web.Mvc;
using RFID_TMS.Models;
using RFID_TMS.Dal;
using RFID_TMS.Filters;
using RFID_TMS.MenuConfig;
using System.Data.SqlClient;
using Dapper;
using Microsoft.Reporting.WinForms;
using System.Web.UI;

namespace RFID_TMS.Controllers
{
    public partial class ProcessController : Controller
    {
    }
}
