/*
 * Holds the backend base address and the report, master and token URL templates, all built from
 * configuration, plus a helper that turns a failed backend call into a JSON error body. Every
 * template is END_POINT followed by a path whose braced segments are left for the caller to fill;
 * nothing here sends a request. The fields are static and are set once, when the class is first
 * used.
 */
using System.Configuration;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace RFID_TMS
{
    public class Rest
    {
        private static string baseUrl = ConfigurationManager.AppSettings["baseurl"];
        private static string prefix = ConfigurationManager.AppSettings["prefix"];
        private static string pathDir = ConfigurationManager.AppSettings["pathdir"];

        /// <summary>
        /// Static initializers run in source order, so prefix and baseUrl must stay declared above
        /// this line; if they were moved below it, END_POINT would be built from two nulls and be
        /// an empty string.
        /// </summary>
        public static string END_POINT = prefix + baseUrl;

        /// <summary>
        /// {StartDate}, {EndDate} and {UserId} are literal text here; a caller must substitute them
        /// before the URL can be requested.
        /// </summary>
        public static string URL_RPT_TIREACTIVITY = END_POINT + "/api/Report/getTireTracking/{StartDate}/{EndDate}/{UserId}";
        public static string URL_RPT_TIRE = END_POINT + "/api/Report/getRptTireSummary/{supplier_id}/{brand_tire_id}";
        public static string URL_RPT_TIREREGISTRATION = END_POINT + "/api/Report/getRptTireRegister/{date_start}/{date_end}/{userid}";
        public static string URL_RPT_TIREINSPECTION = END_POINT + "/api/Report/getRptInspection/{date_start}/{date_end}";
        public static string URL_RPT_TIRERECEIVE = END_POINT + "/api/Report/getRptReceiveDetailByDate/{date_start}/{date_end}";
        /// <summary>
        /// Same path as URL_RPT_TIRERECEIVE, so both names reach one backend action.
        /// </summary>
        public static string URL_RPT_INBOUND_STORE = END_POINT + "/api/Report/getRptReceiveDetailByDate/{date_start}/{date_end}";
        public static string URL_RTP_VEHICLEREGISTRATION = END_POINT + "/api/Report/getRptVehicleRegister/{date_start}/{date_end}/{userid}";
        public static string URL_RPT_OUTBOUND = END_POINT + "/api/Report/getReportOutbound/{date_start}/{date_end}/{userid}/{location_id}";
        public static string URL_RPT_INBOUND = END_POINT + "/api/Report/getReportInbound/{date_start}/{date_end}/{userid}/{location_id}";

        public static string URL_RPT_SERVICE = END_POINT + "/api/Report/getRptSAMRdl/{date_start}/{date_end}";
        public static string URL_RPT_SCH_MAINTENANCE = END_POINT + "/api/Report/getRptScheduleMaintenance/{date_start}/{date_end}";
        /// <summary>
        /// The only report template with no braced segments, so it can be requested as it stands.
        /// </summary>
        public static string URL_RPT_TOP5_TREAD = END_POINT + "/api/Report/getRptTopFiveInspectionTreadDepth";

        public static string URL_RPT_MASTER_TIRE = END_POINT + "/api/Master/getListItem/{brand_tire_id}/{tire_code}";
        
        /// <summary>
        /// The token endpoint sits at the root of END_POINT, outside the /api path that every other
        /// template uses.
        /// </summary>
        public static string URL_LOGIN = END_POINT + "/TOKEN";
        public static string URL_RPT_SCRAP = END_POINT + "/api/Report/getRptScrap/{date_start}/{date_end}";
        public static string URL_RPT_DISPOSAL = END_POINT + "/api/Report/getRptDisposal/{date_start}/{date_end}";

        public static string URL_RPT_TYRE_LOOSE = END_POINT + "/api/Report/getRptLetterLooseRdl/{date_start}/{date_end}";
        public static string URL_RPT_TYRE_FOUND = END_POINT + "/api/Report/getRptLetterFoundRdl/{date_start}/{date_end}";

        public static string URL_RPT_CONSIGNMENT = END_POINT + "/api/Report/getRptConsReceiveDetailByDate/{date_start}/{date_end}";
        public static string URL_RPT_USER_LOG = END_POINT + "/api/Master/getLogUser/{date_start}/{date_end}";
        public static string URL_RPT_CHANGE_VEHICLE = END_POINT + "/api/Report/getRptVehicleChangeRdl/{date_start}/{date_end}";

        public static string URL_RPT_CHANGE_TYRE = END_POINT + "/api/Report/getRptChangeTire/{date_start}/{date_end}/{userid}";
        public static string URL_RPT_CHANGE_TYRE_PERFORMANCE = END_POINT + "/api/Report/getRptChangeTirePerformanceRdl/{date_start}/{date_end}/{userid}";
        /// <summary>
        /// Takes a year and a month instead of the start and end dates that most reports use.
        /// </summary>
        public static string URL_RPT_SCHEDULE_EMPLOYEE = END_POINT + "/api/Report/getRptScheduleEmployee/{year}/{month}";

        // The body of a backend error reply, as a JSON object. A WebException with no reply (backend
        // down, timeout) or a reply that is not a JSON object gives {"Message": the error's message}.
        public static Stream ErrorStream(WebException we)
        {
            string body = "";
            // Reading to the end consumes the response stream, which cannot be read twice;
            // disposing the reader also closes that stream.
            if (we.Response != null)
                using (var reader = new StreamReader(we.Response.GetResponseStream()))
                    body = reader.ReadToEnd();
            JObject obj = null;
            // An empty body deserializes to null rather than throwing, and a body that is not an
            // object throws a JsonException that is swallowed, so both cases reach the fallback
            // below.
            try { obj = JsonConvert.DeserializeObject<JObject>(body); } catch (JsonException) { }
            // The MemoryStream starts at position 0, so a reader gets the whole text; a timeout,
            // for example, yields an object whose only key is Message, holding the exception's
            // text.
            return new MemoryStream(Encoding.UTF8.GetBytes((obj ?? new JObject { { "Message", we.Message } }).ToString()));
        }
    }
}
