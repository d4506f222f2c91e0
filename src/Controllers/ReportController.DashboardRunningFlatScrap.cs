/*
 * Forwards dashboard chart requests from the browser to a backend Dashboard API and returns each
 * JSON reply with a Flag property added. Every get action builds a URL from the controller's
 * prefix and baseUrl plus a fixed route, sends the token from GlobarVar.GetToken as a Bearer
 * header, makes a blocking GET and parses the body as a JObject. Flag is true when the backend
 * answers with success and false when it answers with an error status. Any other exception gives
 * Flag false with a fixed Message of "Internal Error". The actions that take a date range pass
 * both dates through PathSegment, so each date becomes exactly one path segment. Default only
 * fills ViewBag and renders the reports landing view.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Net;
using System.Web;
using System.Web.Mvc;
using RFID_TMS.Models;
using System.Diagnostics;
using System.Data.OleDb;
using System.Data.Sql;

using Microsoft.Reporting.WinForms;

namespace RFID_TMS.Controllers
{
    public partial class ReportController : Controller
    {
        // GET: Report
        public ActionResult Default()
        {

            // These values reach the rendered view only through ViewBag and have no effect on the
            // JSON actions below. This action has no verb attribute, so MVC routes any HTTP method
            // to it.
            ViewBag.submenu = "Welcome";
            ViewBag.menu = "Reports";
            ViewBag.baseUrl = baseUrl;
            ViewBag.pathDir = pathDir;
            ViewBag.menu_icon = "report.png";

            return View();
        }

        /// <summary>
        /// Turns a caller-supplied value into a single URL path segment. Uri.EscapeDataString
        /// percent-encodes every character outside the unreserved set, so "a/b" becomes "a%2Fb" and
        /// cannot add a level to the route, and a space becomes "%20". Null is mapped to empty
        /// first because EscapeDataString throws ArgumentNullException on null.
        /// </summary>
        private static string PathSegment(string value)
        {
            string segment = Uri.EscapeDataString(value ?? string.Empty);
            // Dots are unreserved and survive escaping, but a bare "." or ".." would be a literal
            // dot segment in the path. Encoding gives "%2E" or "%2E%2E" instead. Values such as
            // "..." or "a.b" are not dot segments and pass through unchanged.
            if (segment == "." || segment == "..")
            {
                segment = segment.Replace(".", "%2E");
            }
            return segment;
        }

        #region Tire Report
        #region Dashboard
        /// <summary>
        /// Parameterless fetch from the DtsTireRunning route, and the template for every action
        /// below. MVC wraps a non-ActionResult return value in a ContentResult built from its
        /// string form, so the browser receives the JObject's JSON text. Callers must check Flag
        /// before using the other fields.
        /// </summary>
        [HttpGet]
        public JObject getTireRunning()
        {
            // The route starts with a slash, so prefix + baseUrl must form an address with no
            // trailing slash, or the URL gets a double slash.
            string url = prefix + baseUrl + "/api/Dashboard/DtsTireRunning";
            // Create and GetToken run before the try block. A malformed URL, or an exception from
            // GetToken, therefore leaves the action without passing through any catch below.
            System.Net.WebRequest request = System.Net.WebRequest.Create(url);

            request.Method = "GET";
            string authToken = GlobarVar.GetToken();
            // The token is fetched on every call rather than cached here. A null token
            // concatenates as empty, so only "Bearer " is sent.
            request.Headers.Add("Authorization", "Bearer " + authToken);

            string result = string.Empty;

            try
            {
                // GetResponse blocks the request thread until the backend replies. An HTTP error
                // status or a connection failure surfaces as a WebException, so only success
                // replies reach the parse below.
                WebResponse response = request.GetResponse();

                using (Stream responseStream = response.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(responseStream);
                    // The whole body is buffered into one string before parsing, so memory use
                    // grows with the size of the reply.
                    result = reader.ReadToEnd();

                }

                // The body is already copied into result, so closing the response here releases
                // its connection before the parse runs.
                response.Close();

                // A body that is a JSON array, or is not JSON at all, makes
                // DeserializeObject<JObject> throw. An empty body deserializes to null, and the
                // Add below then throws. In every one of these cases the general catch returns
                // "Internal Error".
                JObject jsonResult = JsonConvert.DeserializeObject<JObject>(result);

                // JObject.Add throws if the backend already sent a Flag property, and that also
                // ends in the general catch. As a result, a reply that comes back with Flag true
                // never carries a conflicting Flag of its own.
                jsonResult.Add("Flag", true);
                return jsonResult;

            }
            catch (WebException e)
            {
                // Whatever Rest.ErrorStream returns for this exception is read to a string and
                // parsed the same way as a success body.
                using (Stream responseStream = Rest.ErrorStream(e))
                {

                    using (StreamReader reader = new StreamReader(responseStream))
                    {
                        result = reader.ReadToEnd();


                        Debug.WriteLine(reader.ReadToEnd());

                    }

                }
                // Rest.ErrorStream gives a JSON object even for an error body that is not one, or
                // for no reply at all, so this parse does not throw.
                JObject jsonResult = JsonConvert.DeserializeObject<JObject>(result);

                // Flag false here marks a backend error whose parsed body is still returned, so
                // the page can show its content. An exception thrown anywhere inside this catch
                // block is not handled by the catch clause below and leaves the action.
                jsonResult.Add("Flag", false);
                return jsonResult;

            }
            catch (Exception ex)
            {
                // The client gets a fixed message rather than ex.Message, so the reply has the
                // same shape whatever failed.
                string message = "Internal Error";
                // Debug.WriteLine is conditional on the DEBUG symbol, so in other builds this
                // detail is not written anywhere.
                Debug.WriteLine("Error : " + ex.Message);
                JObject errorResult = new JObject { { "Message", message } };

                errorResult.Add("Flag", false);
                return errorResult;
            }

        }
        /// <summary>
        /// Same request, parse and Flag steps as getTireRunning, against the parameterless
        /// DtsKMTireRunning route. Each action keeps its own copy of this pattern, so a change to
        /// it must be repeated in every copy.
        /// </summary>
        [HttpGet]
        public JObject getKMTireRunning()
        {
            string url = prefix + baseUrl + "/api/Dashboard/DtsKMTireRunning";
            System.Net.WebRequest request = System.Net.WebRequest.Create(url);

            request.Method = "GET";
            string authToken = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + authToken);

            string result = string.Empty;

            try
            {
                WebResponse response = request.GetResponse();

                using (Stream responseStream = response.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(responseStream);
                    result = reader.ReadToEnd();

                }

                // The response is closed only on this success path. The body has already been
                // buffered, so nothing below needs the stream.
                response.Close();

                JObject jsonResult = JsonConvert.DeserializeObject<JObject>(result);

                jsonResult.Add("Flag", true);
                return jsonResult;

            }
            catch (WebException e)
            {
                using (Stream responseStream = Rest.ErrorStream(e))
                {

                    using (StreamReader reader = new StreamReader(responseStream))
                    {
                        result = reader.ReadToEnd();


                        Debug.WriteLine(reader.ReadToEnd());

                    }

                }
                JObject jsonResult = JsonConvert.DeserializeObject<JObject>(result);

                jsonResult.Add("Flag", false);
                return jsonResult;

            }
            catch (Exception ex)
            {
                string message = "Internal Error";
                Debug.WriteLine("Error : " + ex.Message);
                JObject errorResult = new JObject { { "Message", message } };

                errorResult.Add("Flag", false);
                return errorResult;
            }

        }
        /// <summary>
        /// Parameterless fetch from DtsActualLifetimeTire. Apart from Flag, the fields returned are
        /// exactly those the backend sends.
        /// </summary>
        [HttpGet]
        public JObject getActualLifeTime()
        {
            string url = prefix + baseUrl + "/api/Dashboard/DtsActualLifetimeTire";
            System.Net.WebRequest request = System.Net.WebRequest.Create(url);

            request.Method = "GET";
            string authToken = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + authToken);

            string result = string.Empty;

            try
            {
                WebResponse response = request.GetResponse();

                using (Stream responseStream = response.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(responseStream);
                    result = reader.ReadToEnd();

                }

                response.Close();

                // Parsing into JObject keeps the backend's property names and nesting as sent. No
                // model class sits in between, so new backend fields reach the page without a
                // change here.
                JObject jsonResult = JsonConvert.DeserializeObject<JObject>(result);

                jsonResult.Add("Flag", true);
                return jsonResult;

            }
            catch (WebException e)
            {
                using (Stream responseStream = Rest.ErrorStream(e))
                {

                    using (StreamReader reader = new StreamReader(responseStream))
                    {
                        result = reader.ReadToEnd();


                        Debug.WriteLine(reader.ReadToEnd());

                    }

                }
                JObject jsonResult = JsonConvert.DeserializeObject<JObject>(result);

                jsonResult.Add("Flag", false);
                return jsonResult;

            }
            catch (Exception ex)
            {
                string message = "Internal Error";
                Debug.WriteLine("Error : " + ex.Message);
                JObject errorResult = new JObject { { "Message", message } };

                errorResult.Add("Flag", false);
                return errorResult;
            }

        }
        /// <summary>
        /// Takes a date range as two strings that are forwarded without parsing or checking their
        /// format, start first and end second.
        /// </summary>
        [HttpGet]
        public JObject getScrapTire(string startDate, string EndDate)
        {
            // Each date is escaped on its own. For example, startDate "x/y" and EndDate ".." give
            // ".../DtsScrapTire/x%2Fy/%2E%2E", which is exactly two segments after the route.
            string url = prefix + baseUrl + "/api/Dashboard/DtsScrapTire/" + PathSegment(startDate) + "/" + PathSegment(EndDate);
            System.Net.WebRequest request = System.Net.WebRequest.Create(url);

            request.Method = "GET";
            string authToken = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + authToken);

            string result = string.Empty;

            try
            {
                WebResponse response = request.GetResponse();

                using (Stream responseStream = response.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(responseStream);
                    result = reader.ReadToEnd();

                }

                response.Close();

                JObject jsonResult = JsonConvert.DeserializeObject<JObject>(result);

                jsonResult.Add("Flag", true);
                return jsonResult;

            }
            catch (WebException e)
            {
                using (Stream responseStream = Rest.ErrorStream(e))
                {

                    using (StreamReader reader = new StreamReader(responseStream))
                    {
                        result = reader.ReadToEnd();


                        Debug.WriteLine(reader.ReadToEnd());

                    }

                }
                // Backend error bodies for a bad date range come back through this parse with Flag
                // false, not through the fixed "Internal Error" message.
                JObject jsonResult = JsonConvert.DeserializeObject<JObject>(result);

                jsonResult.Add("Flag", false);
                return jsonResult;

            }
            catch (Exception ex)
            {
                string message = "Internal Error";
                Debug.WriteLine("Error : " + ex.Message);
                JObject errorResult = new JObject { { "Message", message } };

                errorResult.Add("Flag", false);
                return errorResult;
            }

        }
        /// <summary>
        /// Parameterless fetch from the DtsTirePerformanceByTireSize route, handled exactly like
        /// getTireRunning.
        /// </summary>
        [HttpGet]
        public JObject getTireRepairPerformanceBySize()
        {
            string url = prefix + baseUrl + "/api/Dashboard/DtsTirePerformanceByTireSize";
            System.Net.WebRequest request = System.Net.WebRequest.Create(url);

            request.Method = "GET";
            string authToken = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + authToken);

            string result = string.Empty;

            try
            {
                WebResponse response = request.GetResponse();

                using (Stream responseStream = response.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(responseStream);
                    result = reader.ReadToEnd();

                }

                response.Close();

                JObject jsonResult = JsonConvert.DeserializeObject<JObject>(result);

                jsonResult.Add("Flag", true);
                return jsonResult;

            }
            catch (WebException e)
            {
                using (Stream responseStream = Rest.ErrorStream(e))
                {

                    using (StreamReader reader = new StreamReader(responseStream))
                    {
                        result = reader.ReadToEnd();


                        Debug.WriteLine(reader.ReadToEnd());

                    }

                }
                JObject jsonResult = JsonConvert.DeserializeObject<JObject>(result);

                jsonResult.Add("Flag", false);
                return jsonResult;

            }
            catch (Exception ex)
            {
                string message = "Internal Error";
                Debug.WriteLine("Error : " + ex.Message);
                JObject errorResult = new JObject { { "Message", message } };

                errorResult.Add("Flag", false);
                return errorResult;
            }

        }

        /// <summary>
        /// Date-ranged fetch from DtsTURScrap. MVC binds query and route values to parameters
        /// case-insensitively, so a client may send either EndDate or endDate.
        /// </summary>
        [HttpGet]
        public JObject getTURScrap(string startDate, string EndDate)
        {
            // A date the client omits binds as null and reaches PathSegment, which maps it to
            // empty instead of throwing.
            string url = prefix + baseUrl + "/api/Dashboard/DtsTURScrap/" + PathSegment(startDate) + "/" + PathSegment(EndDate);
            System.Net.WebRequest request = System.Net.WebRequest.Create(url);

            request.Method = "GET";
            string authToken = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + authToken);

            string result = string.Empty;

            try
            {
                WebResponse response = request.GetResponse();

                using (Stream responseStream = response.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(responseStream);
                    result = reader.ReadToEnd();

                }

                response.Close();

                JObject jsonResult = JsonConvert.DeserializeObject<JObject>(result);

                jsonResult.Add("Flag", true);
                return jsonResult;

            }
            catch (WebException e)
            {
                using (Stream responseStream = Rest.ErrorStream(e))
                {

                    using (StreamReader reader = new StreamReader(responseStream))
                    {
                        result = reader.ReadToEnd();


                        Debug.WriteLine(reader.ReadToEnd());

                    }

                }
                JObject jsonResult = JsonConvert.DeserializeObject<JObject>(result);

                jsonResult.Add("Flag", false);
                return jsonResult;

            }
            catch (Exception ex)
            {
                string message = "Internal Error";
                Debug.WriteLine("Error : " + ex.Message);
                JObject errorResult = new JObject { { "Message", message } };

                errorResult.Add("Flag", false);
                return errorResult;
            }

        }

        /// <summary>
        /// Parameterless fetch from DtsTireRunningOprtArea. getTireRunningBaseUnitType below
        /// differs from it only in its route.
        /// </summary>
        [HttpGet]
        public JObject getTireRunningBaseOprtArea()
        {
            string url = prefix + baseUrl + "/api/Dashboard/DtsTireRunningOprtArea";
            System.Net.WebRequest request = System.Net.WebRequest.Create(url);

            request.Method = "GET";
            string authToken = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + authToken);

            string result = string.Empty;

            try
            {
                WebResponse response = request.GetResponse();

                using (Stream responseStream = response.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(responseStream);
                    result = reader.ReadToEnd();

                }

                response.Close();

                // As in every action here, a successful HTTP status with a body that is not a JSON
                // object is reported as "Internal Error", not as a backend error.
                JObject jsonResult = JsonConvert.DeserializeObject<JObject>(result);

                jsonResult.Add("Flag", true);
                return jsonResult;

            }
            catch (WebException e)
            {
                using (Stream responseStream = Rest.ErrorStream(e))
                {

                    using (StreamReader reader = new StreamReader(responseStream))
                    {
                        result = reader.ReadToEnd();


                        Debug.WriteLine(reader.ReadToEnd());

                    }

                }
                JObject jsonResult = JsonConvert.DeserializeObject<JObject>(result);

                jsonResult.Add("Flag", false);
                return jsonResult;

            }
            catch (Exception ex)
            {
                string message = "Internal Error";
                Debug.WriteLine("Error : " + ex.Message);
                JObject errorResult = new JObject { { "Message", message } };

                errorResult.Add("Flag", false);
                return errorResult;
            }

        }
        /// <summary>
        /// Parameterless fetch from DtsTireRunningUnitType, built and handled like getTireRunning.
        /// </summary>
        [HttpGet]
        public JObject getTireRunningBaseUnitType()
        {
            string url = prefix + baseUrl + "/api/Dashboard/DtsTireRunningUnitType";
            System.Net.WebRequest request = System.Net.WebRequest.Create(url);

            request.Method = "GET";
            string authToken = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + authToken);

            string result = string.Empty;

            try
            {
                WebResponse response = request.GetResponse();

                using (Stream responseStream = response.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(responseStream);
                    result = reader.ReadToEnd();

                }

                response.Close();

                JObject jsonResult = JsonConvert.DeserializeObject<JObject>(result);

                jsonResult.Add("Flag", true);
                return jsonResult;

            }
            catch (WebException e)
            {
                using (Stream responseStream = Rest.ErrorStream(e))
                {

                    using (StreamReader reader = new StreamReader(responseStream))
                    {
                        result = reader.ReadToEnd();


                        Debug.WriteLine(reader.ReadToEnd());

                    }

                }
                JObject jsonResult = JsonConvert.DeserializeObject<JObject>(result);

                jsonResult.Add("Flag", false);
                return jsonResult;

            }
            catch (Exception ex)
            {
                string message = "Internal Error";
                Debug.WriteLine("Error : " + ex.Message);
                JObject errorResult = new JObject { { "Message", message } };

                errorResult.Add("Flag", false);
                return errorResult;
            }

        }

        /// <summary>
        /// Date-ranged fetch from DtsFlatTireOprtArea. startDate and endDate each pass through
        /// PathSegment before being joined to the route.
        /// </summary>
        [HttpGet]
        public JObject getFlatTireBaseOprtArea(string startDate, string endDate)
        {
            // The dates are placed in the path, not the query string, so their order (start, then
            // end) must match the backend route.
            string url = prefix + baseUrl + "/api/Dashboard/DtsFlatTireOprtArea/" + PathSegment(startDate) + "/" + PathSegment(endDate);
            System.Net.WebRequest request = System.Net.WebRequest.Create(url);

            request.Method = "GET";
            string authToken = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + authToken);

            string result = string.Empty;

            try
            {
                WebResponse response = request.GetResponse();

                using (Stream responseStream = response.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(responseStream);
                    result = reader.ReadToEnd();

                }

                response.Close();

                JObject jsonResult = JsonConvert.DeserializeObject<JObject>(result);

                jsonResult.Add("Flag", true);
                return jsonResult;

            }
            catch (WebException e)
            {
                using (Stream responseStream = Rest.ErrorStream(e))
                {

                    using (StreamReader reader = new StreamReader(responseStream))
                    {
                        result = reader.ReadToEnd();


                        Debug.WriteLine(reader.ReadToEnd());

                    }

                }
                JObject jsonResult = JsonConvert.DeserializeObject<JObject>(result);

                jsonResult.Add("Flag", false);
                return jsonResult;

            }
            catch (Exception ex)
            {
                string message = "Internal Error";
                Debug.WriteLine("Error : " + ex.Message);
                JObject errorResult = new JObject { { "Message", message } };

                errorResult.Add("Flag", false);
                return errorResult;
            }

        }

        /// <summary>
        /// Date-ranged fetch from DtsFlatTireUnitType, with the same parameters and escaping as
        /// getFlatTireBaseOprtArea.
        /// </summary>
        [HttpGet]
        public JObject getFlatTireBaseUnitType(string startDate, string endDate)
        {
            string url = prefix + baseUrl + "/api/Dashboard/DtsFlatTireUnitType/" + PathSegment(startDate) + "/" + PathSegment(endDate);
            // No Timeout is set on the request, so the WebRequest default of 100 seconds applies.
            // A slower backend ends in the WebException branch.
            System.Net.WebRequest request = System.Net.WebRequest.Create(url);

            request.Method = "GET";
            string authToken = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + authToken);

            string result = string.Empty;

            try
            {
                WebResponse response = request.GetResponse();

                using (Stream responseStream = response.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(responseStream);
                    result = reader.ReadToEnd();

                }

                response.Close();

                JObject jsonResult = JsonConvert.DeserializeObject<JObject>(result);

                jsonResult.Add("Flag", true);
                return jsonResult;

            }
            catch (WebException e)
            {
                using (Stream responseStream = Rest.ErrorStream(e))
                {

                    using (StreamReader reader = new StreamReader(responseStream))
                    {
                        result = reader.ReadToEnd();


                        Debug.WriteLine(reader.ReadToEnd());

                    }

                }
                JObject jsonResult = JsonConvert.DeserializeObject<JObject>(result);

                jsonResult.Add("Flag", false);
                return jsonResult;

            }
            catch (Exception ex)
            {
                string message = "Internal Error";
                Debug.WriteLine("Error : " + ex.Message);
                JObject errorResult = new JObject { { "Message", message } };

                errorResult.Add("Flag", false);
                return errorResult;
            }

        }

        /// <summary>
        /// Date-ranged fetch from DtsScrapTireOprtArea, with the same parameters and escaping as
        /// getFlatTireBaseOprtArea.
        /// </summary>
        [HttpGet]
        public JObject getScrapTireBaseOprtArea(string startDate, string endDate)
        {
            string url = prefix + baseUrl + "/api/Dashboard/DtsScrapTireOprtArea/" + PathSegment(startDate) + "/" + PathSegment(endDate);
            System.Net.WebRequest request = System.Net.WebRequest.Create(url);

            request.Method = "GET";
            string authToken = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + authToken);

            string result = string.Empty;

            try
            {
                WebResponse response = request.GetResponse();

                using (Stream responseStream = response.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(responseStream);
                    result = reader.ReadToEnd();

                }

                response.Close();

                JObject jsonResult = JsonConvert.DeserializeObject<JObject>(result);

                jsonResult.Add("Flag", true);
                return jsonResult;

            }
            catch (WebException e)
            {
                using (Stream responseStream = Rest.ErrorStream(e))
                {

                    using (StreamReader reader = new StreamReader(responseStream))
                    {
                        result = reader.ReadToEnd();


                        Debug.WriteLine(reader.ReadToEnd());

                    }

                }
                JObject jsonResult = JsonConvert.DeserializeObject<JObject>(result);

                jsonResult.Add("Flag", false);
                return jsonResult;

            }
            catch (Exception ex)
            {
                // This fixed-message reply is built without touching result, so it stays the same
                // whether or not the backend replied before the failure.
                string message = "Internal Error";
                Debug.WriteLine("Error : " + ex.Message);
                JObject errorResult = new JObject { { "Message", message } };

                errorResult.Add("Flag", false);
                return errorResult;
            }

        }

        /// <summary>
        /// Date-ranged fetch from DtsScrapTireUnitType, the unit-type counterpart of
        /// getScrapTireBaseOprtArea, differing only in its route.
        /// </summary>
        [HttpGet]
        public JObject getScrapTireBaseUnitType(string startDate, string endDate)
        {
            // The route segment differs from getScrapTireBaseOprtArea only in its last word.
            // PathSegment escapes both dates, so a slash inside either date cannot shift the
            // request onto the other route.
            string url = prefix + baseUrl + "/api/Dashboard/DtsScrapTireUnitType/" + PathSegment(startDate) + "/" + PathSegment(endDate);
            System.Net.WebRequest request = System.Net.WebRequest.Create(url);

            request.Method = "GET";
            string authToken = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + authToken);

            string result = string.Empty;

            try
            {
                WebResponse response = request.GetResponse();

                using (Stream responseStream = response.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(responseStream);
                    result = reader.ReadToEnd();

                }

                response.Close();

                JObject jsonResult = JsonConvert.DeserializeObject<JObject>(result);

                jsonResult.Add("Flag", true);
                return jsonResult;

            }
            catch (WebException e)
            {
                using (Stream responseStream = Rest.ErrorStream(e))
                {

                    using (StreamReader reader = new StreamReader(responseStream))
                    {
                        result = reader.ReadToEnd();


                        Debug.WriteLine(reader.ReadToEnd());

                    }

                }
                JObject jsonResult = JsonConvert.DeserializeObject<JObject>(result);

                jsonResult.Add("Flag", false);
                return jsonResult;

            }
            catch (Exception ex)
            {
                string message = "Internal Error";
                Debug.WriteLine("Error : " + ex.Message);
                JObject errorResult = new JObject { { "Message", message } };

                errorResult.Add("Flag", false);
                return errorResult;
            }

        }
        #endregion
        #endregion
    }
}
