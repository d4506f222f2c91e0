/*
 * Forwards report queries to a backend REST API and hands its JSON back as the action result. Each
 * action builds a URL from the class-level prefix and baseUrl plus route segments passed through
 * EscapeRouteSegment, adds a bearer token from GlobarVar.GetToken, sends the request, reads the
 * whole body as text and parses it into a JObject. The GET actions add a boolean Flag: true on
 * success, false when a WebException or any other error occurs. The two POST actions send a JSON
 * body and add Flag only on their internal-error path. MVC writes each returned JObject as its
 * JSON text.
 */
using Microsoft.AspNet.Identity;
using RFID_TMS.Models;
using System;
using System.Text;
using System.Web;
using System.Web.Mvc;
using RFID_TMS.Models.Extensions;
using System.Net;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.IO;

namespace RFID_TMS.Controllers
{
    public partial class ReportController : Controller
    {
        /// <summary>
        /// Percent-encodes a value so that it fills exactly one URL path segment.
        /// Uri.EscapeDataString encodes '/', '?', '#' and spaces, so a value cannot add segments or
        /// a query string. It leaves '.' unchanged because '.' is an unreserved character, so the
        /// Replace turns each dot into %2E and a value such as '..' does not stay a literal dot
        /// segment. Null is treated as the empty string, which leaves an empty segment between two
        /// slashes.
        /// </summary>
        private static string EscapeRouteSegment(string value)
        {
            // Example: 'A/1.5' escapes to 'A%2F1.5' and then becomes 'A%2F1%2E5'. A null StartDate
            // in getReportService gives '.../getRptSAM//' followed by the escaped end value.
            return Uri.EscapeDataString(value ?? string.Empty).Replace(".", "%2E");
        }

        /// <summary>
        /// Fetches the backend's getRptRfidVehicle report for a date range, scoped to the signed-in
        /// user. The dates are sent as route segments in whatever text form the caller passed.
        /// Nothing here parses or validates them, so the backend decides which formats it accepts.
        /// </summary>
        [HttpGet]
        public JObject getReportRFIDVehicleReg(string StartDate, string EndDate)
        {
            // The user id comes from the current identity through the GetIdUser extension and is
            // appended to the URL as it stands, without going through EscapeRouteSegment.
            string user_id = User.Identity.GetIdUser();
            // Resulting path: prefix + baseUrl +
            // '/api/Report/getRptRfidVehicle/{start}/{end}/{user}'. The segment order must match
            // the backend route.
            string url = prefix + baseUrl + "/api/Report/getRptRfidVehicle/" + EscapeRouteSegment(StartDate) + "/" + EscapeRouteSegment(EndDate) + "/" + user_id;
            // Creating the request and setting its method and header all happen before the try
            // block. If prefix and baseUrl do not form a valid absolute URL, the exception leaves
            // the action instead of becoming a JSON error.
            WebRequest webReq = WebRequest.Create(url);
            webReq.Method = "GET";
            // A token is fetched on every call and sent as a 'Bearer' Authorization header.
            String token = GlobarVar.GetToken();
            webReq.Headers.Add("Authorization", "Bearer " + token);
            string resApi = string.Empty;
            try
            {
                // For HTTP error statuses such as 401 or 500, GetResponse throws a WebException
                // carrying the response, and control moves to the first catch. A timeout or
                // name-resolution failure also raises WebException, but then no response is
                // attached.
                WebResponse webRes = webReq.GetResponse();
                using (Stream data = webRes.GetResponseStream())
                {
                    // StreamReader decodes UTF-8 by default and honours a byte order mark, so the
                    // whole body ends up in resApi as a single string.
                    StreamReader sr = new StreamReader(data);
                    resApi = sr.ReadToEnd();
                }
                // Closing the response releases its connection. The stream itself was already
                // disposed by the using block above.
                webRes.Close();

                // DeserializeObject<JObject> expects a JSON object at the top level. An empty
                // body, or one holding an array or a bare value, makes this line or the Add below
                // throw. The general catch then returns the Internal Error object.
                JObject resObj = JsonConvert.DeserializeObject<JObject>(resApi);
                // Flag is added to the backend's own object, so the client gets the backend fields
                // plus Flag: true. If the body already holds a Flag key, Add throws
                // ArgumentException, and the general catch replaces the whole result with the
                // Internal Error object.
                resObj.Add("Flag", true);

                return resObj;
            }
            catch (WebException webEx)
            {
                // The error body is read from the response attached to the WebException. A missing
                // or non-object body becomes {"Message": ...} in Rest.ErrorStream.
                using (Stream data = Rest.ErrorStream(webEx))
                using (var reader = new StreamReader(data))
                {
                    resApi = reader.ReadToEnd();
                    System.Diagnostics.Debug.WriteLine(reader.ReadToEnd());
                }

                // Rest.ErrorStream gives a JSON object, so only an Add on a body that already holds
                // Flag can throw here; raised inside a catch block, that would leave the action.
                JObject resObj = JsonConvert.DeserializeObject<JObject>(resApi);
                resObj.Add("Flag", false);

                return resObj;
            }
            catch (Exception e)
            {
                // Any failure in the try block other than WebException ends here, including the
                // parse and Add failures described above. The exception text goes only to debug
                // output, and the client receives a fixed message.
                string resVal = "Internal Error";
                System.Diagnostics.Debug.WriteLine("Error : " + e.Message);

                // Result shape is {"Message": "Internal Error", "Flag": false}, so callers can
                // test Flag the same way as on the WebException path.
                JObject resObj = new JObject();
                resObj.Add("Message", resVal);
                resObj.Add("Flag", false);

                return resObj;
            }
        }

        /// <summary>
        /// Fetches the getRptSAM report for a date range. Unlike getReportRFIDVehicleReg, it sends
        /// no user id, so the URL carries only the two date segments. Request, reading and Flag
        /// handling are the same as there.
        /// </summary>
        [HttpGet]
        public JObject getReportService(string StartDate, string EndDate)
        {
            string url = prefix + baseUrl + "/api/Report/getRptSAM/" + EscapeRouteSegment(StartDate) + "/" + EscapeRouteSegment(EndDate);
            // The built URL and the raw dates both go to debug output before the request, which
            // shows the escaped and unescaped forms side by side.
            System.Diagnostics.Debug.WriteLine("URL : " + url);
            System.Diagnostics.Debug.WriteLine("Tanggal : " + StartDate + "-" + EndDate);

            WebRequest webReq = WebRequest.Create(url);
            webReq.Method = "GET";
            String token = GlobarVar.GetToken();
            webReq.Headers.Add("Authorization", "Bearer " + token);
            string resApi = string.Empty;
            try
            {
                WebResponse webRes = webReq.GetResponse();
                using (Stream data = webRes.GetResponseStream())
                {
                    StreamReader sr = new StreamReader(data);
                    resApi = sr.ReadToEnd();
                }
                webRes.Close();

                JObject resObj = JsonConvert.DeserializeObject<JObject>(resApi);
                resObj.Add("Flag", true);

                return resObj;
            }
            catch (WebException webEx)
            {
                // A 4xx or 5xx reply lands here, as in getReportRFIDVehicleReg. Its error body
                // becomes the result, marked with Flag: false.
                using (Stream data = Rest.ErrorStream(webEx))
                using (var reader = new StreamReader(data))
                {
                    resApi = reader.ReadToEnd();
                    System.Diagnostics.Debug.WriteLine(reader.ReadToEnd());
                }

                JObject resObj = JsonConvert.DeserializeObject<JObject>(resApi);
                resObj.Add("Flag", false);

                return resObj;
            }
            catch (Exception e)
            {
                string resVal = "Internal Error";
                System.Diagnostics.Debug.WriteLine("Error : " + e.Message);

                JObject resObj = new JObject();
                resObj.Add("Message", resVal);
                resObj.Add("Flag", false);

                return resObj;
            }
        }

        /// <summary>
        /// Fetches the getRptScrap report for a date range, with no user id. The flow matches
        /// getReportService, minus its debug lines.
        /// </summary>
        [HttpGet]
        public JObject getReportScrap(string StartDate, string EndDate)
        {
            string url = prefix + baseUrl + "/api/Report/getRptScrap/" + EscapeRouteSegment(StartDate) + "/" + EscapeRouteSegment(EndDate);

            WebRequest webReq = WebRequest.Create(url);
            webReq.Method = "GET";
            String token = GlobarVar.GetToken();
            webReq.Headers.Add("Authorization", "Bearer " + token);
            string resApi = string.Empty;
            try
            {
                WebResponse webRes = webReq.GetResponse();
                using (Stream data = webRes.GetResponseStream())
                {
                    StreamReader sr = new StreamReader(data);
                    resApi = sr.ReadToEnd();
                }
                webRes.Close();

                JObject resObj = JsonConvert.DeserializeObject<JObject>(resApi);
                resObj.Add("Flag", true);

                return resObj;
            }
            catch (WebException webEx)
            {
                using (Stream data = Rest.ErrorStream(webEx))
                using (var reader = new StreamReader(data))
                {
                    resApi = reader.ReadToEnd();
                    System.Diagnostics.Debug.WriteLine(reader.ReadToEnd());
                }

                JObject resObj = JsonConvert.DeserializeObject<JObject>(resApi);
                resObj.Add("Flag", false);

                return resObj;
            }
            catch (Exception e)
            {
                string resVal = "Internal Error";
                System.Diagnostics.Debug.WriteLine("Error : " + e.Message);

                JObject resObj = new JObject();
                resObj.Add("Message", resVal);
                resObj.Add("Flag", false);

                return resObj;
            }
        }

        /// <summary>
        /// Fetches the getRptDisposal report for a date range, built and handled the same way as
        /// getReportScrap.
        /// </summary>
        [HttpGet]
        public JObject getReportDisposal(string StartDate, string EndDate)
        {
            string url = prefix + baseUrl + "/api/Report/getRptDisposal/" + EscapeRouteSegment(StartDate) + "/" + EscapeRouteSegment(EndDate);

            WebRequest webReq = WebRequest.Create(url);
            webReq.Method = "GET";
            String token = GlobarVar.GetToken();
            webReq.Headers.Add("Authorization", "Bearer " + token);
            string resApi = string.Empty;
            try
            {
                WebResponse webRes = webReq.GetResponse();
                using (Stream data = webRes.GetResponseStream())
                {
                    StreamReader sr = new StreamReader(data);
                    resApi = sr.ReadToEnd();
                }
                webRes.Close();

                JObject resObj = JsonConvert.DeserializeObject<JObject>(resApi);
                resObj.Add("Flag", true);

                return resObj;
            }
            catch (WebException webEx)
            {
                using (Stream data = Rest.ErrorStream(webEx))
                using (var reader = new StreamReader(data))
                {
                    resApi = reader.ReadToEnd();
                    System.Diagnostics.Debug.WriteLine(reader.ReadToEnd());
                }

                JObject resObj = JsonConvert.DeserializeObject<JObject>(resApi);
                resObj.Add("Flag", false);

                return resObj;
            }
            catch (Exception e)
            {
                string resVal = "Internal Error";
                System.Diagnostics.Debug.WriteLine("Error : " + e.Message);

                JObject resObj = new JObject();
                resObj.Add("Message", resVal);
                resObj.Add("Flag", false);

                return resObj;
            }
        }

        /// <summary>
        /// Fetches the detail rows for one receive number through getRptReceiveDetail. The number
        /// travels as a single escaped path segment, so a value containing '/' or '.' still reaches
        /// the backend as one segment. A null or empty value yields a URL ending in a trailing
        /// slash.
        /// </summary>
        [HttpGet]
        public JObject getReportInboundStoreDetail(string receive_no)
        {
            // Example: receive_no 'RCV/01' builds '.../getRptReceiveDetail/RCV%2F01'.
            string url = prefix + baseUrl + "/api/Report/getRptReceiveDetail/" + EscapeRouteSegment(receive_no);

            WebRequest webReq = WebRequest.Create(url);
            webReq.Method = "GET";
            String token = GlobarVar.GetToken();
            webReq.Headers.Add("Authorization", "Bearer " + token);
            string resApi = string.Empty;
            try
            {
                WebResponse webRes = webReq.GetResponse();
                using (Stream data = webRes.GetResponseStream())
                {
                    StreamReader sr = new StreamReader(data);
                    resApi = sr.ReadToEnd();
                }
                webRes.Close();

                JObject resObj = JsonConvert.DeserializeObject<JObject>(resApi);
                resObj.Add("Flag", true);

                return resObj;
            }
            catch (WebException webEx)
            {
                using (Stream data = Rest.ErrorStream(webEx))
                using (var reader = new StreamReader(data))
                {
                    resApi = reader.ReadToEnd();
                    System.Diagnostics.Debug.WriteLine(reader.ReadToEnd());
                }

                JObject resObj = JsonConvert.DeserializeObject<JObject>(resApi);
                resObj.Add("Flag", false);

                return resObj;
            }
            catch (Exception e)
            {
                string resVal = "Internal Error";
                System.Diagnostics.Debug.WriteLine("Error : " + e.Message);

                JObject resObj = new JObject();
                resObj.Add("Message", resVal);
                resObj.Add("Flag", false);

                return resObj;
            }
        }

        /// <summary>
        /// Sends receive_no and tire_code as a JSON body to getRptReceiveDetailSerialNumber. Unlike
        /// the GET actions, the success and WebException paths return the backend object unchanged,
        /// with no Flag key. Only the internal-error path adds Flag: false, so a caller cannot rely
        /// on Flag being present.
        /// </summary>
        [HttpPost]
        public JObject getRptInboundStoreDetail(string receive_no, string tire_code)
        {

            string url = prefix + baseUrl + "/api/Report/getRptReceiveDetailSerialNumber";

            string resApi = string.Empty;

            // The anonymous type's property names become the JSON keys, so renaming them changes
            // what the backend receives.
            var postData = new { receive_no = receive_no, tire_code = tire_code };

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            string token = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + token);
            // JavaScriptSerializer writes the object as {"receive_no":...,"tire_code":...}. A null
            // argument is written as JSON null rather than left out.
            String json_data = new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(postData);
            System.Diagnostics.Debug.WriteLine(json_data);
            // UTF-8 uses two to four bytes for each non-ASCII character. A tire code with one such
            // character therefore makes byteArray longer than json_data has characters.
            byte[] byteArray = Encoding.UTF8.GetBytes(json_data);
            request.ContentType = "application/json;charset=utf-8";
            // ContentLength must be the byte count of byteArray, not the string length. It has to
            // be set before GetRequestStream, and the bytes written below must match it exactly.
            request.ContentLength = byteArray.Length;

            // Writing the body happens in the try block, so a connection failure at this point
            // produces a JSON result.
            try
            {
                // GetRequestStream opens the connection and sends the headers. Writing all
                // ContentLength bytes and closing the stream completes the body before GetResponse
                // waits for the reply.
                Stream newStream = request.GetRequestStream();
                newStream.Write(byteArray, 0, byteArray.Length);
                newStream.Close();

                // Error statuses from the backend surface here as a WebException, just as in the
                // GET actions.
                WebResponse response = request.GetResponse();
                using (Stream data = response.GetResponseStream())
                {
                    StreamReader sr = new StreamReader(data);
                    resApi = sr.ReadToEnd();
                }
                response.Close();

                // The parsed object is returned as is. An empty or non-object body still falls
                // through to the general catch.
                JObject result = JsonConvert.DeserializeObject<JObject>(resApi);
                return result;
            }
            catch (WebException webEx)
            {
                using (Stream data = Rest.ErrorStream(webEx))
                using (var reader = new StreamReader(data))
                {
                    resApi = reader.ReadToEnd();
                    System.Diagnostics.Debug.WriteLine(reader.ReadToEnd());
                }

                // The error body is returned without a Flag key, so on this path the client sees
                // only what Rest.ErrorStream produced.
                JObject resObj = JsonConvert.DeserializeObject<JObject>(resApi);

                return resObj;
            }
            catch (Exception e)
            {
                string tmp = "Internal Error";
                System.Diagnostics.Debug.WriteLine(tmp + e.Message);

                // Collection-initializer form of the same Message plus Flag: false object that the
                // GET actions build.
                JObject resObj = new JObject { { "Message", tmp }, { "Flag", false } };

                return resObj;
            }
        }

        /// <summary>
        /// Fetches the detail for one receive number through getRptConsReceiveDetail. Structure and
        /// Flag handling match getReportInboundStoreDetail; only the endpoint differs.
        /// </summary>
        [HttpGet]
        public JObject getReportConsDetail(string receive_no)
        {
            string url = prefix + baseUrl + "/api/Report/getRptConsReceiveDetail/" + EscapeRouteSegment(receive_no);

            WebRequest webReq = WebRequest.Create(url);
            webReq.Method = "GET";
            String token = GlobarVar.GetToken();
            webReq.Headers.Add("Authorization", "Bearer " + token);
            string resApi = string.Empty;
            try
            {
                WebResponse webRes = webReq.GetResponse();
                using (Stream data = webRes.GetResponseStream())
                {
                    StreamReader sr = new StreamReader(data);
                    resApi = sr.ReadToEnd();
                }
                webRes.Close();

                JObject resObj = JsonConvert.DeserializeObject<JObject>(resApi);
                resObj.Add("Flag", true);

                return resObj;
            }
            catch (WebException webEx)
            {
                using (Stream data = Rest.ErrorStream(webEx))
                using (var reader = new StreamReader(data))
                {
                    resApi = reader.ReadToEnd();
                    System.Diagnostics.Debug.WriteLine(reader.ReadToEnd());
                }

                JObject resObj = JsonConvert.DeserializeObject<JObject>(resApi);
                resObj.Add("Flag", false);

                return resObj;
            }
            catch (Exception e)
            {
                string resVal = "Internal Error";
                System.Diagnostics.Debug.WriteLine("Error : " + e.Message);

                JObject resObj = new JObject();
                resObj.Add("Message", resVal);
                resObj.Add("Flag", false);

                return resObj;
            }
        }

        /// <summary>
        /// POST counterpart for getRptConsReceiveDetailBySerialNumber, built exactly like
        /// getRptInboundStoreDetail. It uses the same JSON body keys, the same ContentLength rule,
        /// and the same absence of Flag outside the internal-error path.
        /// </summary>
        [HttpPost]
        public JObject getReportConsSN(string receive_no, string tire_code)
        {

            string url = prefix + baseUrl + "/api/Report/getRptConsReceiveDetailBySerialNumber";

            string resApi = string.Empty;

            var postData = new { receive_no = receive_no, tire_code = tire_code };

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            string token = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + token);
            String json_data = new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(postData);
            System.Diagnostics.Debug.WriteLine(json_data);
            byte[] byteArray = Encoding.UTF8.GetBytes(json_data);
            request.ContentType = "application/json;charset=utf-8";
            request.ContentLength = byteArray.Length;

            try
            {
                // The body is written inside the try block, so a failure while connecting is
                // returned as JSON rather than thrown out of the action.
                Stream newStream = request.GetRequestStream();
                newStream.Write(byteArray, 0, byteArray.Length);
                newStream.Close();

                WebResponse response = request.GetResponse();
                using (Stream data = response.GetResponseStream())
                {
                    StreamReader sr = new StreamReader(data);
                    resApi = sr.ReadToEnd();
                }
                response.Close();

                JObject result = JsonConvert.DeserializeObject<JObject>(resApi);
                return result;
            }
            catch (WebException webEx)
            {
                using (Stream data = Rest.ErrorStream(webEx))
                using (var reader = new StreamReader(data))
                {
                    resApi = reader.ReadToEnd();
                    System.Diagnostics.Debug.WriteLine(reader.ReadToEnd());
                }

                JObject resObj = JsonConvert.DeserializeObject<JObject>(resApi);

                return resObj;
            }
            catch (Exception e)
            {
                string tmp = "Internal Error";
                System.Diagnostics.Debug.WriteLine(tmp + e.Message);

                JObject resObj = new JObject { { "Message", tmp }, { "Flag", false } };

                return resObj;
            }
        }

        /// <summary>
        /// Fetches the getRptConsReceive list for a date range. After the two dates, the URL always
        /// ends with a fixed '0' segment that no parameter controls. The URL and dates are also
        /// written to debug output, as in getReportService.
        /// </summary>
        [HttpGet]
        public JObject getReportConsignment(string StartDate, string EndDate)
        {
            string url = prefix + baseUrl + "/api/Report/getRptConsReceive/" + EscapeRouteSegment(StartDate) + "/" + EscapeRouteSegment(EndDate) + "/0";
            System.Diagnostics.Debug.WriteLine("URL : " + url);
            System.Diagnostics.Debug.WriteLine("Tanggal : " + StartDate + "-" + EndDate);

            WebRequest webReq = WebRequest.Create(url);
            webReq.Method = "GET";
            String token = GlobarVar.GetToken();
            webReq.Headers.Add("Authorization", "Bearer " + token);
            string resApi = string.Empty;
            try
            {
                WebResponse webRes = webReq.GetResponse();
                using (Stream data = webRes.GetResponseStream())
                {
                    StreamReader sr = new StreamReader(data);
                    resApi = sr.ReadToEnd();
                }
                webRes.Close();

                JObject resObj = JsonConvert.DeserializeObject<JObject>(resApi);
                resObj.Add("Flag", true);

                return resObj;
            }
            catch (WebException webEx)
            {
                using (Stream data = Rest.ErrorStream(webEx))
                using (var reader = new StreamReader(data))
                {
                    resApi = reader.ReadToEnd();
                    System.Diagnostics.Debug.WriteLine(reader.ReadToEnd());
                }

                JObject resObj = JsonConvert.DeserializeObject<JObject>(resApi);
                resObj.Add("Flag", false);

                return resObj;
            }
            catch (Exception e)
            {
                string resVal = "Internal Error";
                System.Diagnostics.Debug.WriteLine("Error : " + e.Message);

                JObject resObj = new JObject();
                resObj.Add("Message", resVal);
                resObj.Add("Flag", false);

                return resObj;
            }
        }

        /// <summary>
        /// Fetches getTireInboundReport data, which lives under /api/Master/ rather than
        /// /api/Report/. The path carries four segments in a fixed order: start, end, the signed-in
        /// user's id, and location_id.
        /// </summary>
        [HttpGet]
        public JObject getReportInbound(string strDateStart, string strDateEnd, string location_id)
        {
            string user_id = User.Identity.GetIdUser();
            // Example: strDateStart 'a', strDateEnd 'b', user 'u' and location_id '3' give
            // '.../getTireInboundReport/a/b/u/3'. A null location_id leaves the URL ending in
            // '/u/', and the backend route alone decides how that is handled.
            string url = prefix + baseUrl + "/api/Master/getTireInboundReport/" + EscapeRouteSegment(strDateStart) + "/" + EscapeRouteSegment(strDateEnd) + "/" + user_id + "/" + EscapeRouteSegment(location_id);

            WebRequest webReq = WebRequest.Create(url);
            webReq.Method = "GET";
            String token = GlobarVar.GetToken();
            webReq.Headers.Add("Authorization", "Bearer " + token);
            string resApi = string.Empty;
            try
            {
                WebResponse webRes = webReq.GetResponse();
                using (Stream data = webRes.GetResponseStream())
                {
                    StreamReader sr = new StreamReader(data);
                    resApi = sr.ReadToEnd();
                }
                webRes.Close();

                JObject resObj = JsonConvert.DeserializeObject<JObject>(resApi);
                resObj.Add("Flag", true);

                return resObj;
            }
            catch (WebException webEx)
            {
                // A 4xx or 5xx reply from the inbound report endpoint arrives here. Its body
                // becomes the result, marked with Flag: false.
                using (Stream data = Rest.ErrorStream(webEx))
                using (var reader = new StreamReader(data))
                {
                    resApi = reader.ReadToEnd();
                    System.Diagnostics.Debug.WriteLine(reader.ReadToEnd());
                }

                JObject resObj = JsonConvert.DeserializeObject<JObject>(resApi);
                resObj.Add("Flag", false);

                return resObj;
            }
            catch (Exception e)
            {
                string resVal = "Internal Error";
                System.Diagnostics.Debug.WriteLine("Error : " + e.Message);

                JObject resObj = new JObject();
                resObj.Add("Message", resVal);
                resObj.Add("Flag", false);

                return resObj;
            }
        }

        /// <summary>
        /// Outbound counterpart of getReportInbound. It uses the same four segments and the same
        /// /api/Master/ prefix; only the endpoint name getTireOutboundReport differs.
        /// </summary>
        [HttpGet]
        public JObject getReportOutbound(string strDateStart, string strDateEnd, string location_id)
        {
            string user_id = User.Identity.GetIdUser();
            string url = prefix + baseUrl + "/api/Master/getTireOutboundReport/" + EscapeRouteSegment(strDateStart) + "/" + EscapeRouteSegment(strDateEnd) + "/" + user_id + "/" + EscapeRouteSegment(location_id);

            WebRequest webReq = WebRequest.Create(url);
            webReq.Method = "GET";
            String token = GlobarVar.GetToken();
            webReq.Headers.Add("Authorization", "Bearer " + token);
            string resApi = string.Empty;
            try
            {
                WebResponse webRes = webReq.GetResponse();
                using (Stream data = webRes.GetResponseStream())
                {
                    StreamReader sr = new StreamReader(data);
                    resApi = sr.ReadToEnd();
                }
                webRes.Close();

                JObject resObj = JsonConvert.DeserializeObject<JObject>(resApi);
                resObj.Add("Flag", true);

                return resObj;
            }
            catch (WebException webEx)
            {
                using (Stream data = Rest.ErrorStream(webEx))
                using (var reader = new StreamReader(data))
                {
                    resApi = reader.ReadToEnd();
                    System.Diagnostics.Debug.WriteLine(reader.ReadToEnd());
                }

                JObject resObj = JsonConvert.DeserializeObject<JObject>(resApi);
                resObj.Add("Flag", false);

                return resObj;
            }
            catch (Exception e)
            {
                string resVal = "Internal Error";
                System.Diagnostics.Debug.WriteLine("Error : " + e.Message);

                JObject resObj = new JObject();
                resObj.Add("Message", resVal);
                resObj.Add("Flag", false);

                return resObj;
            }
        }

        /// <summary>
        /// Fetches the getRptVehicleChange list for a date range with no user id. The flow is the
        /// same as getReportScrap.
        /// </summary>
        [HttpGet]
        public JObject getRptVehicleChange(string strDateStart, string strDateEnd)
        {

            string url = prefix + baseUrl + "/api/Report/getRptVehicleChange/" + EscapeRouteSegment(strDateStart) + "/" + EscapeRouteSegment(strDateEnd);

            WebRequest webReq = WebRequest.Create(url);
            webReq.Method = "GET";
            String token = GlobarVar.GetToken();
            webReq.Headers.Add("Authorization", "Bearer " + token);
            string resApi = string.Empty;
            try
            {
                WebResponse webRes = webReq.GetResponse();
                using (Stream data = webRes.GetResponseStream())
                {
                    StreamReader sr = new StreamReader(data);
                    resApi = sr.ReadToEnd();
                }
                webRes.Close();

                JObject resObj = JsonConvert.DeserializeObject<JObject>(resApi);
                resObj.Add("Flag", true);

                return resObj;
            }
            catch (WebException webEx)
            {
                using (Stream data = Rest.ErrorStream(webEx))
                using (var reader = new StreamReader(data))
                {
                    resApi = reader.ReadToEnd();
                    System.Diagnostics.Debug.WriteLine(reader.ReadToEnd());
                }

                JObject resObj = JsonConvert.DeserializeObject<JObject>(resApi);
                resObj.Add("Flag", false);

                return resObj;
            }
            catch (Exception e)
            {
                string resVal = "Internal Error";
                System.Diagnostics.Debug.WriteLine("Error : " + e.Message);

                JObject resObj = new JObject();
                resObj.Add("Message", resVal);
                resObj.Add("Flag", false);

                return resObj;
            }
        }

        /// <summary>
        /// Fetches one record's detail through getRptVehicleChangeDetail, keyed by vhc_change_no as
        /// a single escaped segment.
        /// </summary>
        [HttpGet]
        public JObject getRptVehicleChangeDetail(string vhc_change_no)
        {

            string url = prefix + baseUrl + "/api/Report/getRptVehicleChangeDetail/" + EscapeRouteSegment(vhc_change_no);

            WebRequest webReq = WebRequest.Create(url);
            webReq.Method = "GET";
            String token = GlobarVar.GetToken();
            webReq.Headers.Add("Authorization", "Bearer " + token);
            string resApi = string.Empty;
            try
            {
                WebResponse webRes = webReq.GetResponse();
                using (Stream data = webRes.GetResponseStream())
                {
                    StreamReader sr = new StreamReader(data);
                    resApi = sr.ReadToEnd();
                }
                webRes.Close();

                JObject resObj = JsonConvert.DeserializeObject<JObject>(resApi);
                resObj.Add("Flag", true);

                return resObj;
            }
            catch (WebException webEx)
            {
                using (Stream data = Rest.ErrorStream(webEx))
                using (var reader = new StreamReader(data))
                {
                    resApi = reader.ReadToEnd();
                    System.Diagnostics.Debug.WriteLine(reader.ReadToEnd());
                }

                JObject resObj = JsonConvert.DeserializeObject<JObject>(resApi);
                resObj.Add("Flag", false);

                return resObj;
            }
            catch (Exception e)
            {
                string resVal = "Internal Error";
                System.Diagnostics.Debug.WriteLine("Error : " + e.Message);

                JObject resObj = new JObject();
                resObj.Add("Message", resVal);
                resObj.Add("Flag", false);

                return resObj;
            }
        }

        /// <summary>
        /// Fetches getRptVehicleChangeRdl for a date range. Its URL shape and handling match
        /// getRptVehicleChange exactly, so the two differ only in which backend endpoint answers.
        /// </summary>
        [HttpGet]
        public JObject getRptVehicleChangeRdl(string strDateStart, string strDateEnd)
        {

            string url = prefix + baseUrl + "/api/Report/getRptVehicleChangeRdl/" + EscapeRouteSegment(strDateStart) + "/" + EscapeRouteSegment(strDateEnd);

            WebRequest webReq = WebRequest.Create(url);
            webReq.Method = "GET";
            String token = GlobarVar.GetToken();
            webReq.Headers.Add("Authorization", "Bearer " + token);
            string resApi = string.Empty;
            try
            {
                WebResponse webRes = webReq.GetResponse();
                using (Stream data = webRes.GetResponseStream())
                {
                    StreamReader sr = new StreamReader(data);
                    resApi = sr.ReadToEnd();
                }
                webRes.Close();

                JObject resObj = JsonConvert.DeserializeObject<JObject>(resApi);
                // As in every GET action here, Flag: true is added only after GetResponse accepted
                // the reply and the body parsed as a JSON object. A client seeing Flag: true can
                // count on both having happened.
                resObj.Add("Flag", true);

                return resObj;
            }
            catch (WebException webEx)
            {
                using (Stream data = Rest.ErrorStream(webEx))
                using (var reader = new StreamReader(data))
                {
                    resApi = reader.ReadToEnd();
                    System.Diagnostics.Debug.WriteLine(reader.ReadToEnd());
                }

                JObject resObj = JsonConvert.DeserializeObject<JObject>(resApi);
                resObj.Add("Flag", false);

                return resObj;
            }
            catch (Exception e)
            {
                string resVal = "Internal Error";
                System.Diagnostics.Debug.WriteLine("Error : " + e.Message);

                JObject resObj = new JObject();
                resObj.Add("Message", resVal);
                resObj.Add("Flag", false);

                return resObj;
            }
        }
    }
}
