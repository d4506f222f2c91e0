using System.Web;
using System.Web.Mvc;
using Newtonsoft.Json;
using RFID_TMS.Models;
using RFID_TMS.Dal;

namespace RFID_TMS.Controllers
{
    public partial class MasterController : Controller
    {
    }
}
