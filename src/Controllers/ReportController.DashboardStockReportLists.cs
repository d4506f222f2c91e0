/*
 * Forwards dashboard and report requests from the browser to a backend REST API and passes the
 * JSON it returns back to the caller. Each GET action builds a URL from prefix, baseUrl, a fixed
 * route and, for most actions, path segments passed through EscapeUrlSegment. It then adds the
 * bearer token from GlobarVar.GetToken, reads the whole response synchronously and parses it as a
 * JObject. A "Flag" property is added before returning: true on success, and false when
 * GetResponse throws a WebException (the body from Rest.ErrorStream is parsed and passed back) or
 * when anything else fails (only a fixed "Internal Error" message is returned). No action calls
 * another, so a change to the shared request pattern has to be repeated in each copy.
 */
using Microsoft.AspNet.Identity;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RFID_TMS.Models;
using RFID_TMS.Models.Extensions;
using System;
using System.IO;
using System.Net;
using System.Web;
using System.Web.Mvc;

namespace RFID_TMS.Controllers
{
    public partial class ReportController : Controller
    {
        /// <summary>
        /// Turns a raw parameter into one URL path segment. Uri.EscapeDataString percent-encodes
        /// reserved characters such as '/', '?', '#' and space, so a value cannot split into extra
        /// segments or start a query. It leaves '.' alone because it is unreserved, so dots are
        /// encoded by hand. For example, "1.5 x/y" becomes "1%2E5%20x%2Fy", and ".." becomes
        /// "%2E%2E" instead of a literal dot-segment.
        /// </summary>
        private static string EscapeUrlSegment(string value)
        {
            // Null is treated as an empty string, so a missing parameter yields an empty segment
            // (two adjacent slashes in the URL) rather than an exception.
            return Uri.EscapeDataString(value ?? string.Empty).Replace(".", "%2E");
        }

        #region Performance Repair
        /// <summary>
        /// Fetches repair performance per operating area for a start and end date. The date strings
        /// are passed on as given, without parsing or checking their format or order here.
        /// </summary>
        [HttpGet]
        public JObject getRepairPerformanceOprtArea(string startDate, string endDate)
        {
            // Both dates are escaped separately and joined with '/', so their order in the URL is
            // start then end. A null start date produces ".../DtsRepairPerformanceOprtArea//"
            // followed by the escaped end date.
            string urlpath = prefix + baseUrl + "/api/Dashboard/DtsRepairPerformanceOprtArea" + '/' + EscapeUrlSegment(startDate) + '/' + EscapeUrlSegment(endDate);

            // The URL is an http(s) address, so WebRequest.Create returns an HTTP request, and an
            // error status from the backend surfaces as a WebException from GetResponse.
            WebRequest request = WebRequest.Create(urlpath);
            request.Method = "GET";

            // The token is fetched on every call rather than cached in this action, so each
            // request carries whatever GlobarVar currently returns.
            string token = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + token);

            string responseFromServer = string.Empty;
            try
            {
                // This is a blocking call, so the controller thread waits for the backend to
                // respond.
                WebResponse response = request.GetResponse();
                using (Stream dataStream = response.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(dataStream);
                    responseFromServer = reader.ReadToEnd();
                }
                response.Close();

                // If the body is JSON but not an object (for example an array), this throws and
                // the general catch below returns "Internal Error". An empty body gives null, and
                // the Add call that follows then throws and takes the same path.
                JObject obj = JsonConvert.DeserializeObject<JObject>(responseFromServer);

                // JObject.Add throws if the backend body already has a "Flag" property. That
                // exception is caught by the general catch, so such a response reaches the caller
                // only as "Internal Error".
                obj.Add("Flag", true);

                return obj;

            }
            catch (WebException e)
            {
                // The WebException catch must come before the general Exception catch, because C#
                // rejects a more specific catch placed after a general one. This clause handles
                // both HTTP error statuses and transport failures.
                using (Stream errorStream = Rest.ErrorStream(e))
                {
                    using (StreamReader errorReader = new StreamReader(errorStream))
                    {
                        // The error body is kept in responseFromServer so that it can be parsed as
                        // JSON and returned with Flag false.
                        responseFromServer = errorReader.ReadToEnd();
                        System.Diagnostics.Debug.WriteLine(errorReader.ReadToEnd());
                    }
                }
                // An exception thrown while parsing or adding here is not handled by the catch
                // clause that follows, because that clause covers only the try block.
                JObject obj = JsonConvert.DeserializeObject<JObject>(responseFromServer);
                obj.Add("Flag", false);
                return obj;
            }
            catch (Exception err)
            {
                // The exception detail goes only to debug output, and the caller always receives
                // this same fixed message with Flag false.
                string message = "Internal Error";
                System.Diagnostics.Debug.WriteLine("Error : " + err.Message);
                JObject obj = new JObject { { "Message", message } };
                obj.Add("Flag", false);
                return obj;
            }
        }
        #endregion

        #region Report Tire Detail
        /// <summary>
        /// Looks up tire detail rows filtered by brand, location and tire code, all forwarded
        /// unchanged except for escaping.
        /// </summary>
        [HttpGet]
        public JObject getRptListTireDetail(string brand_id, string location_id, string tire_code)
        {
            // Three segments are joined in the order brand, location, code. A tire code containing
            // '/' is sent as %2F and stays one segment. A null brand gives
            // ".../getRptListTireDetail//" followed by the location and code.
            string urlpath = prefix + baseUrl + "/api/Report/getRptListTireDetail/" + EscapeUrlSegment(brand_id) + '/' + EscapeUrlSegment(location_id) + '/' + EscapeUrlSegment(tire_code);

            WebRequest request = WebRequest.Create(urlpath);
            request.Method = "GET";

            string token = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + token);

            string responseFromServer = string.Empty;
            try
            {
                // The response object is closed explicitly after the stream is read; the stream's
                // using block releases only the stream.
                WebResponse response = request.GetResponse();
                using (Stream dataStream = response.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(dataStream);
                    responseFromServer = reader.ReadToEnd();
                }
                response.Close();

                // Success is judged only by GetResponse not throwing; the content of the parsed
                // body is not inspected before Flag is set to true.
                JObject obj = JsonConvert.DeserializeObject<JObject>(responseFromServer);

                obj.Add("Flag", true);

                return obj;

            }
            catch (WebException e)
            {
                // The error path mirrors the repair performance action: the backend's error JSON
                // is returned with Flag false.
                using (Stream errorStream = Rest.ErrorStream(e))
                {
                    using (StreamReader errorReader = new StreamReader(errorStream))
                    {
                        responseFromServer = errorReader.ReadToEnd();
                        System.Diagnostics.Debug.WriteLine(errorReader.ReadToEnd());
                    }
                }
                JObject obj = JsonConvert.DeserializeObject<JObject>(responseFromServer);
                obj.Add("Flag", false);
                return obj;
            }
            catch (Exception err)
            {
                // Any non-web failure, including a parse failure of a success body, ends here.
                string message = "Internal Error";
                System.Diagnostics.Debug.WriteLine("Error : " + err.Message);
                JObject obj = new JObject { { "Message", message } };
                obj.Add("Flag", false);
                return obj;
            }
        }

        #endregion

        #region Dashboad Report

        #region Get Stock Per Location
        /// <summary>
        /// Stock per location for a year chosen by the caller, unlike the consignment and scrap
        /// actions below, which always use the server's current year.
        /// </summary>
        [HttpGet]
        public JObject getStockPerLocation(string year)
        {
            // The year arrives as a string and is escaped like any other segment; digits pass
            // through unchanged. No numeric check is made, so non-numeric text is forwarded as is.
            string urlpath = prefix + baseUrl + "/api/Dashboard/RptStockLocation/"+ EscapeUrlSegment(year);

            WebRequest request = WebRequest.Create(urlpath);
            request.Method = "GET";

            string token = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + token);

            string responseFromServer = string.Empty;
            try
            {
                // An HTTP error for an unknown or rejected year reaches the WebException catch and
                // is passed back with Flag false.
                WebResponse response = request.GetResponse();
                using (Stream dataStream = response.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(dataStream);
                    responseFromServer = reader.ReadToEnd();
                }
                response.Close();

                // The parsed object is returned as a whole, so the fields the view reads are
                // whatever the backend sends, plus Flag.
                JObject obj = JsonConvert.DeserializeObject<JObject>(responseFromServer);

                obj.Add("Flag", true);

                return obj;

            }
            catch (WebException e)
            {
                // The error path is identical to the other actions, including its use of
                // Rest.ErrorStream to obtain the body.
                using (Stream errorStream = Rest.ErrorStream(e))
                {
                    using (StreamReader errorReader = new StreamReader(errorStream))
                    {
                        responseFromServer = errorReader.ReadToEnd();
                        System.Diagnostics.Debug.WriteLine(errorReader.ReadToEnd());
                    }
                }
                JObject obj = JsonConvert.DeserializeObject<JObject>(responseFromServer);
                obj.Add("Flag", false);
                return obj;
            }
            catch (Exception err)
            {
                // A fixed message is returned here, so callers must rely on Flag and not on
                // specific error text.
                string message = "Internal Error";
                System.Diagnostics.Debug.WriteLine("Error : " + err.Message);
                JObject obj = new JObject { { "Message", message } };
                obj.Add("Flag", false);
                return obj;
            }
        }
        #endregion

        #region Get Stock Cons Warehouse
        /// <summary>
        /// Returns consignment stock per location for the current year.
        /// </summary>
        [HttpGet]
        public JObject getStockConsWarehouse()
        {
            // DateTime.Now.Year is an int taken from the server's local clock, so around New Year
            // the server's time zone decides which year is requested. It is appended directly;
            // digits need no escaping.
            string urlpath = prefix + baseUrl + "/api/Dashboard/RptStockLocationConsignment/" + DateTime.Now.Year;

            WebRequest request = WebRequest.Create(urlpath);
            request.Method = "GET";

            string token = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + token);

            string responseFromServer = string.Empty;
            try
            {
                // As in every action, the whole body is read into a string before parsing, so
                // large reports are held fully in memory.
                WebResponse response = request.GetResponse();
                using (Stream dataStream = response.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(dataStream);
                    responseFromServer = reader.ReadToEnd();
                }
                response.Close();

                // If the backend body lacks the expected fields, this still succeeds and Flag is
                // true; checking the content is left to the caller.
                JObject obj = JsonConvert.DeserializeObject<JObject>(responseFromServer);

                obj.Add("Flag", true);

                return obj;

            }
            catch (WebException e)
            {
                // A backend error for the current year is passed back with Flag false, just as for
                // a caller-supplied year.
                using (Stream errorStream = Rest.ErrorStream(e))
                {
                    using (StreamReader errorReader = new StreamReader(errorStream))
                    {
                        responseFromServer = errorReader.ReadToEnd();
                        System.Diagnostics.Debug.WriteLine(errorReader.ReadToEnd());
                    }
                }
                JObject obj = JsonConvert.DeserializeObject<JObject>(responseFromServer);
                obj.Add("Flag", false);
                return obj;
            }
            catch (Exception err)
            {
                // The consignment dashboard gets the same fixed failure object as every other
                // action here.
                string message = "Internal Error";
                System.Diagnostics.Debug.WriteLine("Error : " + err.Message);
                JObject obj = new JObject { { "Message", message } };
                obj.Add("Flag", false);
                return obj;
            }
        }
        #endregion

        #region Get Tire Scrap Report
        /// <summary>
        /// Returns scrapped tire figures of the current year. The year segment is not taken from
        /// the request.
        /// </summary>
        [HttpGet]
        public JObject getRptTireScrap()
        {
            // The year segment comes from the server clock at the moment of the call, the same
            // source used by the consignment and scrap-reason actions.
            string urlpath = prefix + baseUrl + "/api/Dashboard/RptScrapThisYear/" + DateTime.Now.Year;

            WebRequest request = WebRequest.Create(urlpath);
            request.Method = "GET";

            string token = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + token);

            string responseFromServer = string.Empty;
            try
            {
                // No timeout is set on the request, so the request's default timeout applies.
                WebResponse response = request.GetResponse();
                using (Stream dataStream = response.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(dataStream);
                    responseFromServer = reader.ReadToEnd();
                }
                response.Close();

                // The scrap figures are passed through unchanged; no totals are computed on this
                // side.
                JObject obj = JsonConvert.DeserializeObject<JObject>(responseFromServer);

                obj.Add("Flag", true);

                return obj;

            }
            catch (WebException e)
            {
                // Error JSON from the scrap endpoint is relayed with Flag false.
                using (Stream errorStream = Rest.ErrorStream(e))
                {
                    using (StreamReader errorReader = new StreamReader(errorStream))
                    {
                        responseFromServer = errorReader.ReadToEnd();
                        System.Diagnostics.Debug.WriteLine(errorReader.ReadToEnd());
                    }
                }
                JObject obj = JsonConvert.DeserializeObject<JObject>(responseFromServer);
                obj.Add("Flag", false);
                return obj;
            }
            catch (Exception err)
            {
                // Debug output carries only err.Message, not the stack trace.
                string message = "Internal Error";
                System.Diagnostics.Debug.WriteLine("Error : " + err.Message);
                JObject obj = new JObject { { "Message", message } };
                obj.Add("Flag", false);
                return obj;
            }
        }
        #endregion

        #region Get Tire Scrap Report Reason
        /// <summary>
        /// Returns the share of scrapped tires by reason, for the current year as the scrap
        /// report.
        /// </summary>
        [HttpGet]
        public JObject getRptTireScrapReason()
        {
            // The year is taken separately from the scrap action. A page that calls both around
            // the year boundary can therefore receive figures for two different years.
            string urlpath = prefix + baseUrl + "/api/Dashboard/RptScrapReasonPercentage/" + DateTime.Now.Year;

            WebRequest request = WebRequest.Create(urlpath);
            request.Method = "GET";

            string token = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + token);

            string responseFromServer = string.Empty;
            try
            {
                // A failure of this call does not affect the scrap total action, since each
                // dashboard widget makes its own round trip.
                WebResponse response = request.GetResponse();
                using (Stream dataStream = response.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(dataStream);
                    responseFromServer = reader.ReadToEnd();
                }
                response.Close();

                // Percentages arrive already computed by the backend; this action does no
                // arithmetic.
                JObject obj = JsonConvert.DeserializeObject<JObject>(responseFromServer);

                obj.Add("Flag", true);

                return obj;

            }
            catch (WebException e)
            {
                // The same error handling as the other actions applies.
                using (Stream errorStream = Rest.ErrorStream(e))
                {
                    using (StreamReader errorReader = new StreamReader(errorStream))
                    {
                        responseFromServer = errorReader.ReadToEnd();
                        System.Diagnostics.Debug.WriteLine(errorReader.ReadToEnd());
                    }
                }
                JObject obj = JsonConvert.DeserializeObject<JObject>(responseFromServer);
                obj.Add("Flag", false);
                return obj;
            }
            catch (Exception err)
            {
                // The same fixed failure object is returned.
                string message = "Internal Error";
                System.Diagnostics.Debug.WriteLine("Error : " + err.Message);
                JObject obj = new JObject { { "Message", message } };
                obj.Add("Flag", false);
                return obj;
            }
        }
        #endregion

        #endregion

        #region Report Tire

        #region Get Maintanance Schedule Report
        /// <summary>
        /// Maintenance schedule for a date range. The parameter names are capitalised, but MVC
        /// model binding matches query keys regardless of case.
        /// </summary>
        [HttpGet]
        public JObject getReportMaintenanceSchedule(string StartDate, string EndDate)
        {
            // Start then end date, each escaped; an empty end date leaves a trailing slash after
            // the start segment.
            string urlpath = prefix + baseUrl + "/api/Report/getRptScheduleMaintenance/" + EscapeUrlSegment(StartDate) + '/' + EscapeUrlSegment(EndDate);

            WebRequest request = WebRequest.Create(urlpath);
            request.Method = "GET";

            string token = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + token);

            string responseFromServer = string.Empty;
            try
            {
                // A backend rejection of the date range surfaces here as a WebException.
                WebResponse response = request.GetResponse();
                using (Stream dataStream = response.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(dataStream);
                    responseFromServer = reader.ReadToEnd();
                }
                response.Close();

                // The schedule rows are passed back in the backend's shape, with only Flag added.
                JObject obj = JsonConvert.DeserializeObject<JObject>(responseFromServer);

                obj.Add("Flag", true);

                return obj;

            }
            catch (WebException e)
            {
                // The same error handling applies.
                using (Stream errorStream = Rest.ErrorStream(e))
                {
                    using (StreamReader errorReader = new StreamReader(errorStream))
                    {
                        responseFromServer = errorReader.ReadToEnd();
                        System.Diagnostics.Debug.WriteLine(errorReader.ReadToEnd());
                    }
                }
                JObject obj = JsonConvert.DeserializeObject<JObject>(responseFromServer);
                obj.Add("Flag", false);
                return obj;
            }
            catch (Exception err)
            {
                // The same fixed failure object is returned.
                string message = "Internal Error";
                System.Diagnostics.Debug.WriteLine("Error : " + err.Message);
                JObject obj = new JObject { { "Message", message } };
                obj.Add("Flag", false);
                return obj;
            }
        }
        #endregion

        #region Get 5 Top Tread Depth Report
        /// <summary>
        /// Takes no parameters, so every call requests the same fixed resource and the result
        /// depends only on backend data at that moment.
        /// </summary>
        [HttpGet]
        public JObject getReportTopFiveTreadDepth()
        {
            // No segments are appended and nothing is escaped; the route is used exactly as
            // written.
            string urlpath = prefix + baseUrl + "/api/Report/getRptTopFiveInspectionTreadDepth";

            WebRequest request = WebRequest.Create(urlpath);
            request.Method = "GET";

            string token = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + token);

            string responseFromServer = string.Empty;
            try
            {
                // The same synchronous fetch as the other actions.
                WebResponse response = request.GetResponse();
                using (Stream dataStream = response.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(dataStream);
                    responseFromServer = reader.ReadToEnd();
                }
                response.Close();

                // The backend decides the ordering and the size of the top-five list; nothing here
                // trims or sorts it.
                JObject obj = JsonConvert.DeserializeObject<JObject>(responseFromServer);

                obj.Add("Flag", true);

                return obj;

            }
            catch (WebException e)
            {
                // The same error handling applies.
                using (Stream errorStream = Rest.ErrorStream(e))
                {
                    using (StreamReader errorReader = new StreamReader(errorStream))
                    {
                        responseFromServer = errorReader.ReadToEnd();
                        System.Diagnostics.Debug.WriteLine(errorReader.ReadToEnd());
                    }
                }
                JObject obj = JsonConvert.DeserializeObject<JObject>(responseFromServer);
                obj.Add("Flag", false);
                return obj;
            }
            catch (Exception err)
            {
                // The same fixed failure object is returned.
                string message = "Internal Error";
                System.Diagnostics.Debug.WriteLine("Error : " + err.Message);
                JObject obj = new JObject { { "Message", message } };
                obj.Add("Flag", false);
                return obj;
            }
        }
        #endregion

        #region Get Tire Report
        /// <summary>
        /// Tire summary filtered by supplier and brand.
        /// </summary>
        [HttpGet]
        public JObject getReportTire(string id_supplier, string id_brand)
        {
            // Segment order is supplier then brand, which is the reverse of the parameter order
            // used by getRptListTireDetail; swapping the arguments would query the wrong filter
            // without any error.
            string urlpath = prefix + baseUrl + "/api/Report/getRptTireSummary/" + EscapeUrlSegment(id_supplier) + '/' + EscapeUrlSegment(id_brand);

            WebRequest request = WebRequest.Create(urlpath);
            request.Method = "GET";

            string token = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + token);

            string responseFromServer = string.Empty;
            try
            {
                // The same synchronous fetch.
                WebResponse response = request.GetResponse();
                using (Stream dataStream = response.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(dataStream);
                    responseFromServer = reader.ReadToEnd();
                }
                response.Close();

                // The summary is passed back as parsed.
                JObject obj = JsonConvert.DeserializeObject<JObject>(responseFromServer);

                obj.Add("Flag", true);

                return obj;

            }
            catch (WebException e)
            {
                // The same error handling applies.
                using (Stream errorStream = Rest.ErrorStream(e))
                {
                    using (StreamReader errorReader = new StreamReader(errorStream))
                    {
                        responseFromServer = errorReader.ReadToEnd();
                        System.Diagnostics.Debug.WriteLine(errorReader.ReadToEnd());
                    }
                }
                JObject obj = JsonConvert.DeserializeObject<JObject>(responseFromServer);
                obj.Add("Flag", false);
                return obj;
            }
            catch (Exception err)
            {
                // The same fixed failure object is returned.
                string message = "Internal Error";
                System.Diagnostics.Debug.WriteLine("Error : " + err.Message);
                JObject obj = new JObject { { "Message", message } };
                obj.Add("Flag", false);
                return obj;
            }
        }
        #endregion

        #region Receiving Tire

        #region Get Report Receiving data
        /// <summary>
        /// Receiving records for a date range.
        /// </summary>
        [HttpGet]
        public JObject getReportReceive(string StartDate, string EndDate)
        {
            // The final segment is always "0" and is not taken from any parameter. Concatenation
            // runs left to right, so the string plus '/' is already a string and 0 is appended as
            // the text "0", not added to the character code of '/'.
            string urlpath = prefix + baseUrl + "/api/Report/getRptReceive/" + EscapeUrlSegment(StartDate) + '/' + EscapeUrlSegment(EndDate) + '/'+ 0;

            WebRequest request = WebRequest.Create(urlpath);
            request.Method = "GET";

            string token = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + token);

            string responseFromServer = string.Empty;
            try
            {
                // The same synchronous fetch.
                WebResponse response = request.GetResponse();
                using (Stream dataStream = response.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(dataStream);
                    responseFromServer = reader.ReadToEnd();
                }
                response.Close();

                // The list is passed back as parsed, with Flag added.
                JObject obj = JsonConvert.DeserializeObject<JObject>(responseFromServer);

                obj.Add("Flag", true);

                return obj;

            }
            catch (WebException e)
            {
                // The same error handling applies.
                using (Stream errorStream = Rest.ErrorStream(e))
                {
                    using (StreamReader errorReader = new StreamReader(errorStream))
                    {
                        responseFromServer = errorReader.ReadToEnd();
                        System.Diagnostics.Debug.WriteLine(errorReader.ReadToEnd());
                    }
                }
                JObject obj = JsonConvert.DeserializeObject<JObject>(responseFromServer);
                obj.Add("Flag", false);
                return obj;
            }
            catch (Exception err)
            {
                // The same fixed failure object is returned.
                string message = "Internal Error";
                System.Diagnostics.Debug.WriteLine("Error : " + err.Message);
                JObject obj = new JObject { { "Message", message } };
                obj.Add("Flag", false);
                return obj;
            }
        }
        #endregion

        #region Get Receive Detail
        /// <summary>
        /// Detail of one receiving record, identified by its receive number.
        /// </summary>
        [HttpGet]
        public JObject getReceiveDetail(string receive_no)
        {
            // A receive number containing '/' or '.' is encoded, so it stays a single segment.
            string urlpath = prefix + baseUrl + "/api/Report/getRptReceiveDetail/" + EscapeUrlSegment(receive_no) ;
            // Debug.WriteLine is compiled only into DEBUG builds, so these traces of the URL and
            // number do not appear in release output.
            System.Diagnostics.Debug.WriteLine("URL : " + urlpath);
            System.Diagnostics.Debug.WriteLine("nomor receive : " + receive_no);
            WebRequest request = WebRequest.Create(urlpath);
            request.Method = "GET";

            string token = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + token);

            string responseFromServer = string.Empty;
            try
            {
                // The same synchronous fetch.
                WebResponse response = request.GetResponse();
                using (Stream dataStream = response.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(dataStream);
                    responseFromServer = reader.ReadToEnd();
                }
                response.Close();

                // The detail rows are passed back as parsed.
                JObject obj = JsonConvert.DeserializeObject<JObject>(responseFromServer);

                obj.Add("Flag", true);

                return obj;

            }
            catch (WebException e)
            {
                // The same error handling applies; an unknown receive number shows up as whatever
                // error JSON the backend returns.
                using (Stream errorStream = Rest.ErrorStream(e))
                {
                    using (StreamReader errorReader = new StreamReader(errorStream))
                    {
                        responseFromServer = errorReader.ReadToEnd();
                        System.Diagnostics.Debug.WriteLine(errorReader.ReadToEnd());
                    }
                }
                JObject obj = JsonConvert.DeserializeObject<JObject>(responseFromServer);
                obj.Add("Flag", false);
                return obj;
            }
            catch (Exception err)
            {
                // The same fixed failure object is returned.
                string message = "Internal Error";
                System.Diagnostics.Debug.WriteLine("Error : " + err.Message);
                JObject obj = new JObject { { "Message", message } };
                obj.Add("Flag", false);
                return obj;
            }
        }
        #endregion

        #region Get Receive Detail Serial Number
        /// <summary>
        /// Serial numbers within one receiving record for one tire code.
        /// </summary>
        [HttpGet]
        public JObject getReceiveDetailSN(string receive_no, string tire_code)
        {
            // Unlike the other routes, this URL ends with a '/' after the tire code. A null tire
            // code gives ".../{receive_no}//".
            string urlpath = prefix + baseUrl + "/api/Report/getRptReceiveDetailSerialNumber/" + EscapeUrlSegment(receive_no) + '/' + EscapeUrlSegment(tire_code) + '/';
            // These lines trace the URL and the receive number in DEBUG builds only; the tire code
            // is not logged separately.
            System.Diagnostics.Debug.WriteLine("URL : " + urlpath);
            System.Diagnostics.Debug.WriteLine("nomor receive : " + receive_no);
            WebRequest request = WebRequest.Create(urlpath);
            request.Method = "GET";

            string token = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + token);

            string responseFromServer = string.Empty;
            try
            {
                // The same synchronous fetch.
                WebResponse response = request.GetResponse();
                using (Stream dataStream = response.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(dataStream);
                    responseFromServer = reader.ReadToEnd();
                }
                response.Close();

                // The serial number list is passed back as parsed.
                JObject obj = JsonConvert.DeserializeObject<JObject>(responseFromServer);

                obj.Add("Flag", true);

                return obj;

            }
            catch (WebException e)
            {
                // The same error handling applies.
                using (Stream errorStream = Rest.ErrorStream(e))
                {
                    using (StreamReader errorReader = new StreamReader(errorStream))
                    {
                        responseFromServer = errorReader.ReadToEnd();
                        System.Diagnostics.Debug.WriteLine(errorReader.ReadToEnd());
                    }
                }
                JObject obj = JsonConvert.DeserializeObject<JObject>(responseFromServer);
                obj.Add("Flag", false);
                return obj;
            }
            catch (Exception err)
            {
                // The same fixed failure object is returned.
                string message = "Internal Error";
                System.Diagnostics.Debug.WriteLine("Error : " + err.Message);
                JObject obj = new JObject { { "Message", message } };
                obj.Add("Flag", false);
                return obj;
            }
        }
        #endregion

        #endregion

        #region Register Tire
        /// <summary>
        /// Tire registration records for a date range, together with the signed-in user's id.
        /// </summary>
        [HttpGet]
        public JObject getReportRegister(string StartDate, string EndDate)
        {
            // The id comes from GetIdUser on the current identity rather than from a request
            // parameter. It is escaped like the dates, and a null id becomes an empty last
            // segment.
            string id_user = User.Identity.GetIdUser();
            // The segment order is start, end, user.
            string urlpath = prefix + baseUrl + "/api/Report/getRptTireRegister/" + EscapeUrlSegment(StartDate) + '/' + EscapeUrlSegment(EndDate) + '/' + EscapeUrlSegment(id_user);

            WebRequest request = WebRequest.Create(urlpath);
            request.Method = "GET";

            string token = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + token);

            string responseFromServer = string.Empty;
            try
            {
                // The same synchronous fetch.
                WebResponse response = request.GetResponse();
                using (Stream dataStream = response.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(dataStream);
                    responseFromServer = reader.ReadToEnd();
                }
                response.Close();

                // The rows are passed back as parsed.
                JObject obj = JsonConvert.DeserializeObject<JObject>(responseFromServer);

                obj.Add("Flag", true);

                return obj;

            }
            catch (WebException e)
            {
                // The same error handling applies.
                using (Stream errorStream = Rest.ErrorStream(e))
                {
                    using (StreamReader errorReader = new StreamReader(errorStream))
                    {
                        responseFromServer = errorReader.ReadToEnd();
                        System.Diagnostics.Debug.WriteLine(errorReader.ReadToEnd());
                    }
                }
                JObject obj = JsonConvert.DeserializeObject<JObject>(responseFromServer);
                obj.Add("Flag", false);
                return obj;
            }
            catch (Exception err)
            {
                // The same fixed failure object is returned.
                string message = "Internal Error";
                System.Diagnostics.Debug.WriteLine("Error : " + err.Message);
                JObject obj = new JObject { { "Message", message } };
                obj.Add("Flag", false);
                return obj;
            }
        }
        #endregion

        #region Tracking Tire
        /// <summary>
        /// Tire tracking for a date range, built like the register action with the signed-in user's
        /// id as the third segment.
        /// </summary>
        [HttpGet]
        public JObject getReportTracking(string StartDate, string EndDate)
        {
            // The user id is read again here; nothing is shared with the register action.
            string id_user = User.Identity.GetIdUser();
            string urlpath = prefix + baseUrl + "/api/Report/getTireTracking/" + EscapeUrlSegment(StartDate) + '/' + EscapeUrlSegment(EndDate) + '/' + EscapeUrlSegment(id_user);

            WebRequest request = WebRequest.Create(urlpath);
            request.Method = "GET";

            string token = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + token);

            string responseFromServer = string.Empty;
            try
            {
                // The same synchronous fetch.
                WebResponse response = request.GetResponse();
                using (Stream dataStream = response.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(dataStream);
                    responseFromServer = reader.ReadToEnd();
                }
                response.Close();

                // The tracking rows are passed back as parsed.
                JObject obj = JsonConvert.DeserializeObject<JObject>(responseFromServer);

                obj.Add("Flag", true);

                return obj;

            }
            catch (WebException e)
            {
                // The same error handling applies.
                using (Stream errorStream = Rest.ErrorStream(e))
                {
                    using (StreamReader errorReader = new StreamReader(errorStream))
                    {
                        responseFromServer = errorReader.ReadToEnd();
                        System.Diagnostics.Debug.WriteLine(errorReader.ReadToEnd());
                    }
                }
                JObject obj = JsonConvert.DeserializeObject<JObject>(responseFromServer);
                obj.Add("Flag", false);
                return obj;
            }
            catch (Exception err)
            {
                // The same fixed failure object is returned.
                string message = "Internal Error";
                System.Diagnostics.Debug.WriteLine("Error : " + err.Message);
                JObject obj = new JObject { { "Message", message } };
                obj.Add("Flag", false);
                return obj;
            }
        }
        #endregion

        #region Observation Tire
        /// <summary>
        /// Inspection report for a date range. The action is named for observation, but the route
        /// it calls is getRptInspection.
        /// </summary>
        [HttpGet]
        public JObject getReportObservation(string StartDate, string EndDate)
        {
            // Only the two date segments are sent; unlike register and tracking, no user id is
            // appended.
            string urlpath = prefix + baseUrl + "/api/Report/getRptInspection/" + EscapeUrlSegment(StartDate) + '/' + EscapeUrlSegment(EndDate);

            WebRequest request = WebRequest.Create(urlpath);
            request.Method = "GET";

            string token = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + token);

            string responseFromServer = string.Empty;
            try
            {
                // The same synchronous fetch.
                WebResponse response = request.GetResponse();
                using (Stream dataStream = response.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(dataStream);
                    responseFromServer = reader.ReadToEnd();
                }
                response.Close();

                // The inspection rows are passed back as parsed.
                JObject obj = JsonConvert.DeserializeObject<JObject>(responseFromServer);

                obj.Add("Flag", true);

                return obj;

            }
            catch (WebException e)
            {
                // The same error handling applies.
                using (Stream errorStream = Rest.ErrorStream(e))
                {
                    using (StreamReader errorReader = new StreamReader(errorStream))
                    {
                        responseFromServer = errorReader.ReadToEnd();
                        System.Diagnostics.Debug.WriteLine(errorReader.ReadToEnd());
                    }
                }
                JObject obj = JsonConvert.DeserializeObject<JObject>(responseFromServer);
                obj.Add("Flag", false);
                return obj;
            }
            catch (Exception err)
            {
                // The same fixed failure object is returned.
                string message = "Internal Error";
                System.Diagnostics.Debug.WriteLine("Error : " + err.Message);
                JObject obj = new JObject { { "Message", message } };
                obj.Add("Flag", false);
                return obj;
            }
        }
        #endregion

        #endregion
    }
}
