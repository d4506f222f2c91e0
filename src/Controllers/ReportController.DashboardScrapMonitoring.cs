/*
 * Forwards dashboard queries to a backend REST API and returns its JSON with a Boolean Flag added
 * to mark success. Each of the fifteen GET actions joins the controller's prefix and baseUrl with
 * a fixed /api/Dashboard path, appends any arguments through PathSegment, and sends a request
 * carrying a Bearer token from GlobarVar.GetToken. A success body becomes a JObject with Flag
 * true. On a WebException the error body is parsed the same way with Flag false, and any other
 * exception in the try block yields Message Internal Error with Flag false. The actions share only
 * the URL parts and the token source, so call order does not matter.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RFID_TMS.Models;
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Web.Mvc;

namespace RFID_TMS.Controllers
{
    public partial class ReportController : Controller
    {

        /// <summary>
        /// Fetches scrap tire quantities from DtsQtyScrapTireBaseOnPartOfType and takes no
        /// arguments. Its body is the pattern every other action here repeats, with only the URL
        /// built differently.
        /// </summary>
        [HttpGet]
        public JObject getQtyScrapTireBaseOnPartTyre()
        {
            // No separator is added between the pieces; the fixed part supplies its own leading
            // slash, so prefix plus baseUrl must end without one to avoid a doubled slash.
            string url = prefix + baseUrl + "/api/Dashboard/DtsQtyScrapTireBaseOnPartOfType";

            // WebRequest.Create runs before the try block, so a malformed URL or an unsupported
            // scheme throws straight out of the action instead of producing a Flag false result.
            WebRequest _request = WebRequest.Create(url);

            _request.Method = "GET";

            // The token is read on every call, so whatever GlobarVar.GetToken returns at this
            // moment is what the API sees. This call is also outside the try block, so a throw
            // here is not turned into a Flag result.
            string _token = GlobarVar.GetToken();

            // Authorization is not one of the headers WebRequest restricts, so it can be set
            // through Headers.Add.
            _request.Headers.Add("Authorization", "Bearer " + _token);

            // Both the success path and the WebException path fill this same variable before
            // parsing it.
            string _output = string.Empty;

            try
            {
                // GetResponse blocks until the server answers. It throws WebException both for
                // connection failures and for non-success status codes such as 401 or 500, which
                // sends all of those cases to the next catch.
                WebResponse _response = _request.GetResponse();

                // The whole body is read into one string before parsing, so the response is held
                // in memory twice, once as text and once as a JObject tree.
                using (Stream _stream = _response.GetResponseStream())
                {
                    StreamReader _reader = new StreamReader(_stream);
                    _output = _reader.ReadToEnd();
                }

                _response.Close();

                // DeserializeObject<JObject> throws if the body is not a JSON object, for example
                // a bare array. That throw falls through to the general catch and becomes Internal
                // Error.
                JObject res = JsonConvert.DeserializeObject<JObject>(_output);
                // JObject.Add throws if a Flag property already exists, so a backend body that
                // carries its own Flag also ends as Internal Error. Example: a body of {"Data":[]}
                // is returned as {"Data":[],"Flag":true}.
                res.Add("Flag", true);

                // The action returns a JObject rather than an ActionResult, so MVC wraps it as
                // content built from its ToString, which for a JObject is its JSON text.
                return res;

            }
            catch (WebException webEx)
            {
                // The error body is taken from the exception through Rest.ErrorStream and read to
                // a string the same way as a success body.
                using (Stream _stream = Rest.ErrorStream(webEx))
                {
                    using (StreamReader _reader = new StreamReader(_stream))
                    {
                        _output = _reader.ReadToEnd();
                        Debug.WriteLine(_reader.ReadToEnd());
                    }
                }

                // This parse and the Add below run inside a catch clause, so anything they throw
                // is not caught by the general catch that follows and leaves the action. The error
                // body therefore has to be a JSON object without its own Flag.
                JObject res = JsonConvert.DeserializeObject<JObject>(_output);
                // Flag false marks the failure, and the backend's own error fields pass through
                // unchanged beside it.
                res.Add("Flag", false);

                return res;
            }
            catch (Exception ex)
            {
                // Any other exception thrown in the try block ends here, such as a parse error or
                // a duplicate Flag. The caller sees only this fixed text.
                string errorObj = "Internal Error";

                Debug.WriteLine("Error : " + ex.Message);

                // Only two properties, Message and Flag, exist on this path, because there is no
                // backend data to pass through.
                JObject res = new JObject { { "Message", errorObj } };

                res.Add("Flag", false);

                return res;
            }
        }

        /// <summary>
        /// Same request and result handling as getQtyScrapTireBaseOnPartTyre, aimed at the LowLand
        /// route of the part-of-type scrap quantity endpoint. It takes no arguments.
        /// </summary>
        [HttpGet]
        public JObject getQtyScrapTireBaseOnPartTyreLowland()
        {
            // The path spells LowLand, while the action name spells Lowland. The path string, not
            // the action name, decides which backend route is hit.
            string url = prefix + baseUrl + "/api/Dashboard/DtsQtyScrapTireBaseOnPartOfTypeLowLand";

            WebRequest _request = WebRequest.Create(url);

            _request.Method = "GET";

            string _token = GlobarVar.GetToken();

            _request.Headers.Add("Authorization", "Bearer " + _token);

            string _output = string.Empty;

            try
            {
                // A WebException from this call covers both an unreachable host and an error
                // status from the API, and both go to the error-body catch below.
                WebResponse _response = _request.GetResponse();

                using (Stream _stream = _response.GetResponseStream())
                {
                    StreamReader _reader = new StreamReader(_stream);
                    _output = _reader.ReadToEnd();
                }

                _response.Close();

                // An empty success body makes DeserializeObject yield null. The Add on the next
                // line then throws, and the general catch turns that into Internal Error.
                JObject res = JsonConvert.DeserializeObject<JObject>(_output);
                res.Add("Flag", true);

                return res;

            }
            catch (WebException webEx)
            {
                using (Stream _stream = Rest.ErrorStream(webEx))
                {
                    using (StreamReader _reader = new StreamReader(_stream))
                    {
                        _output = _reader.ReadToEnd();
                        Debug.WriteLine(_reader.ReadToEnd());
                    }
                }

                // Because this parse runs inside a catch clause, an empty or non-object error body
                // throws from here and never becomes a Flag false result.
                JObject res = JsonConvert.DeserializeObject<JObject>(_output);
                res.Add("Flag", false);

                return res;
            }
            catch (Exception ex)
            {
                string errorObj = "Internal Error";

                Debug.WriteLine("Error : " + ex.Message);

                JObject res = new JObject { { "Message", errorObj } };

                res.Add("Flag", false);

                return res;
            }
        }

        /// <summary>
        /// Requests the part-of-type scrap quantity from the route ending in MineralSoil. Token
        /// handling, parsing and all three result shapes match the two actions above.
        /// </summary>
        [HttpGet]
        public JObject getQtyScrapTireBaseOnPartTyreMS()
        {
            // The action name and the route name are independent, so renaming the action does not
            // change the backend call.
            string url = prefix + baseUrl + "/api/Dashboard/DtsQtyScrapTireBaseOnPartOfTypeMineralSoil";

            WebRequest _request = WebRequest.Create(url);

            _request.Method = "GET";

            string _token = GlobarVar.GetToken();

            _request.Headers.Add("Authorization", "Bearer " + _token);

            string _output = string.Empty;

            try
            {
                // The call is synchronous, so the thread serving the browser's request waits here
                // until the API answers or the request times out.
                WebResponse _response = _request.GetResponse();

                using (Stream _stream = _response.GetResponseStream())
                {
                    StreamReader _reader = new StreamReader(_stream);
                    _output = _reader.ReadToEnd();
                }

                // Close is reached only after the body has been fully read into _output. Nothing
                // after this point depends on the response object.
                _response.Close();

                JObject res = JsonConvert.DeserializeObject<JObject>(_output);
                res.Add("Flag", true);

                return res;

            }
            catch (WebException webEx)
            {
                using (Stream _stream = Rest.ErrorStream(webEx))
                {
                    using (StreamReader _reader = new StreamReader(_stream))
                    {
                        _output = _reader.ReadToEnd();
                        Debug.WriteLine(_reader.ReadToEnd());
                    }
                }

                // On this path the returned object is the API's error JSON plus Flag false, so
                // callers branch on Flag rather than on the HTTP status.
                JObject res = JsonConvert.DeserializeObject<JObject>(_output);
                res.Add("Flag", false);

                return res;
            }
            catch (Exception ex)
            {
                string errorObj = "Internal Error";

                Debug.WriteLine("Error : " + ex.Message);

                JObject res = new JObject { { "Message", errorObj } };

                res.Add("Flag", false);

                return res;
            }
        }

        /// <summary>
        /// Fetches scrap tire quantities from DtsQtyScrapTireBaseOnRangeTUR, with no arguments and
        /// the shared request and result handling.
        /// </summary>
        [HttpGet]
        public JObject getQtyScrapTireBaseOnRangeTUR()
        {
            string url = prefix + baseUrl + "/api/Dashboard/DtsQtyScrapTireBaseOnRangeTUR";

            WebRequest _request = WebRequest.Create(url);

            _request.Method = "GET";

            string _token = GlobarVar.GetToken();

            _request.Headers.Add("Authorization", "Bearer " + _token);

            string _output = string.Empty;

            try
            {
                WebResponse _response = _request.GetResponse();

                using (Stream _stream = _response.GetResponseStream())
                {
                    StreamReader _reader = new StreamReader(_stream);
                    _output = _reader.ReadToEnd();
                }

                _response.Close();

                JObject res = JsonConvert.DeserializeObject<JObject>(_output);
                // Flag is added after parsing, so it always appears as the last property of the
                // returned object.
                res.Add("Flag", true);

                return res;

            }
            catch (WebException webEx)
            {
                using (Stream _stream = Rest.ErrorStream(webEx))
                {
                    using (StreamReader _reader = new StreamReader(_stream))
                    {
                        _output = _reader.ReadToEnd();
                        Debug.WriteLine(_reader.ReadToEnd());
                    }
                }

                JObject res = JsonConvert.DeserializeObject<JObject>(_output);
                res.Add("Flag", false);

                return res;
            }
            catch (Exception ex)
            {
                // Debug.WriteLine only emits when the build defines DEBUG. In a release build,
                // this method does not record the exception's cause anywhere.
                string errorObj = "Internal Error";

                Debug.WriteLine("Error : " + ex.Message);

                JObject res = new JObject { { "Message", errorObj } };

                res.Add("Flag", false);

                return res;
            }
        }

        /// <summary>
        /// Sends the TUR-range scrap quantity request to its LowLand route, with no arguments.
        /// Apart from the URL, it matches getQtyScrapTireBaseOnRangeTUR.
        /// </summary>
        [HttpGet]
        public JObject getQtyScrapTireBaseOnRangeTURLowland()
        {
            string url = prefix + baseUrl + "/api/Dashboard/DtsQtyScrapTireBaseOnRangeTURLowLand";

            WebRequest _request = WebRequest.Create(url);

            _request.Method = "GET";

            string _token = GlobarVar.GetToken();

            _request.Headers.Add("Authorization", "Bearer " + _token);

            string _output = string.Empty;

            try
            {
                // A timeout while waiting here surfaces as a WebException, so it is reported
                // through the error-body branch rather than as Internal Error.
                WebResponse _response = _request.GetResponse();

                using (Stream _stream = _response.GetResponseStream())
                {
                    StreamReader _reader = new StreamReader(_stream);
                    _output = _reader.ReadToEnd();
                }

                _response.Close();

                JObject res = JsonConvert.DeserializeObject<JObject>(_output);
                res.Add("Flag", true);

                return res;

            }
            catch (WebException webEx)
            {
                using (Stream _stream = Rest.ErrorStream(webEx))
                {
                    using (StreamReader _reader = new StreamReader(_stream))
                    {
                        _output = _reader.ReadToEnd();
                        Debug.WriteLine(_reader.ReadToEnd());
                    }
                }

                // If Rest.ErrorStream yields a body that is not a JSON object, this line throws
                // out of the action.
                JObject res = JsonConvert.DeserializeObject<JObject>(_output);
                res.Add("Flag", false);

                return res;
            }
            catch (Exception ex)
            {
                string errorObj = "Internal Error";

                Debug.WriteLine("Error : " + ex.Message);

                JObject res = new JObject { { "Message", errorObj } };

                res.Add("Flag", false);

                return res;
            }
        }

        /// <summary>
        /// Sends the TUR-range scrap quantity request to its MineralSoil route, with no arguments
        /// and the same three result shapes as its siblings.
        /// </summary>
        [HttpGet]
        public JObject getQtyScrapTireBaseOnRangeTURMineralSoil()
        {
            string url = prefix + baseUrl + "/api/Dashboard/DtsQtyScrapTireBaseOnRangeTURMineralSoil";

            WebRequest _request = WebRequest.Create(url);

            _request.Method = "GET";

            string _token = GlobarVar.GetToken();

            _request.Headers.Add("Authorization", "Bearer " + _token);

            string _output = string.Empty;

            try
            {
                // Any response with a success status reaches the parsing step, whatever its
                // content type.
                WebResponse _response = _request.GetResponse();

                using (Stream _stream = _response.GetResponseStream())
                {
                    StreamReader _reader = new StreamReader(_stream);
                    _output = _reader.ReadToEnd();
                }

                _response.Close();

                JObject res = JsonConvert.DeserializeObject<JObject>(_output);
                res.Add("Flag", true);

                return res;

            }
            catch (WebException webEx)
            {
                using (Stream _stream = Rest.ErrorStream(webEx))
                {
                    using (StreamReader _reader = new StreamReader(_stream))
                    {
                        _output = _reader.ReadToEnd();
                        Debug.WriteLine(_reader.ReadToEnd());
                    }
                }

                // The status code of the failed response is not copied into the result, so Flag
                // false is the only failure signal besides the backend's own fields.
                JObject res = JsonConvert.DeserializeObject<JObject>(_output);
                res.Add("Flag", false);

                return res;
            }
            catch (Exception ex)
            {
                string errorObj = "Internal Error";

                Debug.WriteLine("Error : " + ex.Message);

                JObject res = new JObject { { "Message", errorObj } };

                res.Add("Flag", false);

                return res;
            }
        }

        /// <summary>
        /// Fetches the repair summary per group for one month, where month becomes the last path
        /// segment.
        /// </summary>
        [HttpGet]
        public JObject getSummaryRepairPerGroup(string month)
        {
            // Example: for month "X" the URL is prefix + baseUrl +
            // /api/Dashboard/DtsSummaryRepairPerGroup/ + PathSegment("X"). No parsing or range
            // check happens here, so the accepted month format is whatever the backend route
            // takes.
            string url = prefix + baseUrl + "/api/Dashboard/DtsSummaryRepairPerGroup/" + PathSegment(month);

            WebRequest _request = WebRequest.Create(url);

            _request.Method = "GET";

            string _token = GlobarVar.GetToken();

            _request.Headers.Add("Authorization", "Bearer " + _token);

            string _output = string.Empty;

            try
            {
                WebResponse _response = _request.GetResponse();

                using (Stream _stream = _response.GetResponseStream())
                {
                    StreamReader _reader = new StreamReader(_stream);
                    _output = _reader.ReadToEnd();
                }

                _response.Close();

                // Whatever shape the backend uses for the summary is passed through untouched.
                // Only the Flag property is added.
                JObject res = JsonConvert.DeserializeObject<JObject>(_output);
                res.Add("Flag", true);

                return res;

            }
            catch (WebException webEx)
            {
                using (Stream _stream = Rest.ErrorStream(webEx))
                {
                    using (StreamReader _reader = new StreamReader(_stream))
                    {
                        _output = _reader.ReadToEnd();
                        Debug.WriteLine(_reader.ReadToEnd());
                    }
                }

                // A bad month that the API rejects with an error status arrives here, and its
                // error JSON is returned with Flag false.
                JObject res = JsonConvert.DeserializeObject<JObject>(_output);
                res.Add("Flag", false);

                return res;
            }
            catch (Exception ex)
            {
                string errorObj = "Internal Error";

                Debug.WriteLine("Error : " + ex.Message);

                JObject res = new JObject { { "Message", errorObj } };

                res.Add("Flag", false);

                return res;
            }
        }
        /// <summary>
        /// Fetches tire stock data from DtsTireStockAtStore. It takes no arguments and uses the
        /// shared handling.
        /// </summary>
        [HttpGet]
        public JObject getTireStockAtStore()
        {
            string url = prefix + baseUrl + "/api/Dashboard/DtsTireStockAtStore";

            WebRequest _request = WebRequest.Create(url);

            _request.Method = "GET";

            string _token = GlobarVar.GetToken();

            _request.Headers.Add("Authorization", "Bearer " + _token);

            string _output = string.Empty;

            try
            {
                // The request carries no body and no query string, so the result depends only on
                // the route and on the token's identity.
                WebResponse _response = _request.GetResponse();

                using (Stream _stream = _response.GetResponseStream())
                {
                    StreamReader _reader = new StreamReader(_stream);
                    _output = _reader.ReadToEnd();
                }

                _response.Close();

                JObject res = JsonConvert.DeserializeObject<JObject>(_output);
                res.Add("Flag", true);

                return res;

            }
            catch (WebException webEx)
            {
                using (Stream _stream = Rest.ErrorStream(webEx))
                {
                    using (StreamReader _reader = new StreamReader(_stream))
                    {
                        _output = _reader.ReadToEnd();
                        Debug.WriteLine(_reader.ReadToEnd());
                    }
                }

                // The error JSON keeps whatever message fields the API sent, so the page sees the
                // backend's wording, not a fixed text.
                JObject res = JsonConvert.DeserializeObject<JObject>(_output);
                res.Add("Flag", false);

                return res;
            }
            catch (Exception ex)
            {
                string errorObj = "Internal Error";

                Debug.WriteLine("Error : " + ex.Message);

                JObject res = new JObject { { "Message", errorObj } };

                res.Add("Flag", false);

                return res;
            }
        }
        /// <summary>
        /// Fetches flat tire data between two dates, which are sent as two path segments in the
        /// order start, then end.
        /// </summary>
        [HttpGet]
        public JObject getFlatTire(string startDate, string endDate)
        {
            // The segments are joined with a literal slash, so swapping the arguments swaps the
            // range that is sent. Neither date is parsed or compared here, so a start after the
            // end reaches the backend unchanged.
            string url = prefix + baseUrl + "/api/Dashboard/DtsWsFlatTire/" + PathSegment(startDate) + "/"+ PathSegment(endDate);

            WebRequest _request = WebRequest.Create(url);

            _request.Method = "GET";

            string _token = GlobarVar.GetToken();

            _request.Headers.Add("Authorization", "Bearer " + _token);

            string _output = string.Empty;

            try
            {
                WebResponse _response = _request.GetResponse();

                using (Stream _stream = _response.GetResponseStream())
                {
                    StreamReader _reader = new StreamReader(_stream);
                    _output = _reader.ReadToEnd();
                }

                _response.Close();

                JObject res = JsonConvert.DeserializeObject<JObject>(_output);
                // Example: a response body of {"Rows":[]} for an empty range is returned as
                // {"Rows":[],"Flag":true}, so an empty result still counts as success.
                res.Add("Flag", true);

                return res;

            }
            catch (WebException webEx)
            {
                using (Stream _stream = Rest.ErrorStream(webEx))
                {
                    using (StreamReader _reader = new StreamReader(_stream))
                    {
                        _output = _reader.ReadToEnd();
                        Debug.WriteLine(_reader.ReadToEnd());
                    }
                }

                // A date that the backend cannot parse typically comes back as an error status,
                // and it is handled here like any other API failure.
                JObject res = JsonConvert.DeserializeObject<JObject>(_output);
                res.Add("Flag", false);

                return res;
            }
            catch (Exception ex)
            {
                string errorObj = "Internal Error";

                Debug.WriteLine("Error : " + ex.Message);

                JObject res = new JObject { { "Message", errorObj } };

                res.Add("Flag", false);

                return res;
            }
        }
        /// <summary>
        /// Fetches monitoring data from DtsWsTireMonitoring. It takes no arguments and uses the
        /// shared request and result handling.
        /// </summary>
        [HttpGet]
        public JObject getWSTireMonitoring()
        {
            string url = prefix + baseUrl + "/api/Dashboard/DtsWsTireMonitoring";

            WebRequest _request = WebRequest.Create(url);

            _request.Method = "GET";

            string _token = GlobarVar.GetToken();

            _request.Headers.Add("Authorization", "Bearer " + _token);

            string _output = string.Empty;

            try
            {
                // A 401 from an expired or missing token lands in the WebException branch, so
                // callers see Flag false with the API's error body.
                WebResponse _response = _request.GetResponse();

                using (Stream _stream = _response.GetResponseStream())
                {
                    StreamReader _reader = new StreamReader(_stream);
                    _output = _reader.ReadToEnd();
                }

                _response.Close();

                JObject res = JsonConvert.DeserializeObject<JObject>(_output);
                res.Add("Flag", true);

                return res;

            }
            catch (WebException webEx)
            {
                using (Stream _stream = Rest.ErrorStream(webEx))
                {
                    using (StreamReader _reader = new StreamReader(_stream))
                    {
                        _output = _reader.ReadToEnd();
                        Debug.WriteLine(_reader.ReadToEnd());
                    }
                }

                // The same object shape as the success path is returned, which lets one client
                // handler read both cases by checking Flag first.
                JObject res = JsonConvert.DeserializeObject<JObject>(_output);
                res.Add("Flag", false);

                return res;
            }
            catch (Exception ex)
            {
                string errorObj = "Internal Error";

                Debug.WriteLine("Error : " + ex.Message);

                JObject res = new JObject { { "Message", errorObj } };

                res.Add("Flag", false);

                return res;
            }
        }
        /// <summary>
        /// Fetches checkpoint tire stock data without a location argument. The per-location action
        /// below calls a different route, DtsCheckpointTireMonitoring, rather than this route with
        /// a segment added.
        /// </summary>
        [HttpGet]
        public JObject getCekPointTireStockMonitoring()
        {
            string url = prefix + baseUrl + "/api/Dashboard/DtsMonitoringCheckpointTireStock";

            WebRequest _request = WebRequest.Create(url);

            _request.Method = "GET";

            string _token = GlobarVar.GetToken();

            _request.Headers.Add("Authorization", "Bearer " + _token);

            string _output = string.Empty;

            try
            {
                // One request per call and nothing is cached, so each page refresh reaches the
                // backend again.
                WebResponse _response = _request.GetResponse();

                using (Stream _stream = _response.GetResponseStream())
                {
                    StreamReader _reader = new StreamReader(_stream);
                    _output = _reader.ReadToEnd();
                }

                _response.Close();

                JObject res = JsonConvert.DeserializeObject<JObject>(_output);
                res.Add("Flag", true);

                return res;

            }
            catch (WebException webEx)
            {
                using (Stream _stream = Rest.ErrorStream(webEx))
                {
                    using (StreamReader _reader = new StreamReader(_stream))
                    {
                        _output = _reader.ReadToEnd();
                        Debug.WriteLine(_reader.ReadToEnd());
                    }
                }

                JObject res = JsonConvert.DeserializeObject<JObject>(_output);
                res.Add("Flag", false);

                return res;
            }
            catch (Exception ex)
            {
                string errorObj = "Internal Error";

                Debug.WriteLine("Error : " + ex.Message);

                JObject res = new JObject { { "Message", errorObj } };

                res.Add("Flag", false);

                return res;
            }
        }
        /// <summary>
        /// Fetches checkpoint tire data for one location, with location_id appended as the last
        /// path segment.
        /// </summary>
        [HttpGet]
        public JObject getCekPointTireStockMonitoringEach(string location_id)
        {
            // The route here is DtsCheckpointTireMonitoring, not the
            // DtsMonitoringCheckpointTireStock route used by the action above, so the two results
            // can differ in shape.
            string url = prefix + baseUrl + "/api/Dashboard/DtsCheckpointTireMonitoring/"+PathSegment(location_id);

            WebRequest _request = WebRequest.Create(url);

            _request.Method = "GET";

            string _token = GlobarVar.GetToken();

            _request.Headers.Add("Authorization", "Bearer " + _token);

            string _output = string.Empty;

            try
            {
                WebResponse _response = _request.GetResponse();

                using (Stream _stream = _response.GetResponseStream())
                {
                    StreamReader _reader = new StreamReader(_stream);
                    _output = _reader.ReadToEnd();
                }

                _response.Close();

                // The location is not echoed into the result, so a caller that needs it must keep
                // its own copy of location_id.
                JObject res = JsonConvert.DeserializeObject<JObject>(_output);
                res.Add("Flag", true);

                return res;

            }
            catch (WebException webEx)
            {
                using (Stream _stream = Rest.ErrorStream(webEx))
                {
                    using (StreamReader _reader = new StreamReader(_stream))
                    {
                        _output = _reader.ReadToEnd();
                        Debug.WriteLine(_reader.ReadToEnd());
                    }
                }

                // An unknown location that the API rejects with an error status comes back here
                // with Flag false and the API's message.
                JObject res = JsonConvert.DeserializeObject<JObject>(_output);
                res.Add("Flag", false);

                return res;
            }
            catch (Exception ex)
            {
                string errorObj = "Internal Error";

                Debug.WriteLine("Error : " + ex.Message);

                JObject res = new JObject { { "Message", errorObj } };

                res.Add("Flag", false);

                return res;
            }
        }
        /// <summary>
        /// Fetches scrap reporting data from DtsTireScrapReporting. It takes no arguments and uses
        /// the shared handling.
        /// </summary>
        [HttpGet]
        public JObject getTireScrapReporting()
        {
            string url = prefix + baseUrl + "/api/Dashboard/DtsTireScrapReporting";

            WebRequest _request = WebRequest.Create(url);

            _request.Method = "GET";

            string _token = GlobarVar.GetToken();

            _request.Headers.Add("Authorization", "Bearer " + _token);

            string _output = string.Empty;

            try
            {
                // The response is read with StreamReader's default encoding detection, which falls
                // back to UTF-8 when the body has no byte order mark.
                WebResponse _response = _request.GetResponse();

                using (Stream _stream = _response.GetResponseStream())
                {
                    StreamReader _reader = new StreamReader(_stream);
                    _output = _reader.ReadToEnd();
                }

                _response.Close();

                JObject res = JsonConvert.DeserializeObject<JObject>(_output);
                res.Add("Flag", true);

                return res;

            }
            catch (WebException webEx)
            {
                using (Stream _stream = Rest.ErrorStream(webEx))
                {
                    using (StreamReader _reader = new StreamReader(_stream))
                    {
                        _output = _reader.ReadToEnd();
                        Debug.WriteLine(_reader.ReadToEnd());
                    }
                }

                // Error bodies are decoded the same way as success bodies before parsing.
                JObject res = JsonConvert.DeserializeObject<JObject>(_output);
                res.Add("Flag", false);

                return res;
            }
            catch (Exception ex)
            {
                string errorObj = "Internal Error";

                Debug.WriteLine("Error : " + ex.Message);

                JObject res = new JObject { { "Message", errorObj } };

                res.Add("Flag", false);

                return res;
            }
        }

        /// <summary>
        /// Calls the same DtsTireRunningMonitoringOprtArea route as
        /// getTireRunningMonitoringOprtArea, but with no trailing segment, so the backend receives
        /// the bare route.
        /// </summary>
        [HttpGet]
        public JObject getTireRunningMonitoring()
        {
            // Because the path has no trailing slash or segment, the backend must have a route
            // that matches it without an argument.
            string url = prefix + baseUrl + "/api/Dashboard/DtsTireRunningMonitoringOprtArea";

            WebRequest _request = WebRequest.Create(url);

            _request.Method = "GET";

            string _token = GlobarVar.GetToken();

            _request.Headers.Add("Authorization", "Bearer " + _token);

            string _output = string.Empty;

            try
            {
                // An error status from the bare route is handled like any other, through the
                // WebException branch.
                WebResponse _response = _request.GetResponse();

                using (Stream _stream = _response.GetResponseStream())
                {
                    StreamReader _reader = new StreamReader(_stream);
                    _output = _reader.ReadToEnd();
                }

                _response.Close();

                JObject res = JsonConvert.DeserializeObject<JObject>(_output);
                res.Add("Flag", true);

                return res;

            }
            catch (WebException webEx)
            {
                using (Stream _stream = Rest.ErrorStream(webEx))
                {
                    using (StreamReader _reader = new StreamReader(_stream))
                    {
                        _output = _reader.ReadToEnd();
                        Debug.WriteLine(_reader.ReadToEnd());
                    }
                }

                JObject res = JsonConvert.DeserializeObject<JObject>(_output);
                res.Add("Flag", false);

                return res;
            }
            catch (Exception ex)
            {
                string errorObj = "Internal Error";

                Debug.WriteLine("Error : " + ex.Message);

                JObject res = new JObject { { "Message", errorObj } };

                res.Add("Flag", false);

                return res;
            }
        }

        /// <summary>
        /// Uses the same route as getTireRunningMonitoring with oprt appended as one path segment;
        /// the two actions differ only in that segment.
        /// </summary>
        [HttpGet]
        public JObject getTireRunningMonitoringOprtArea(string oprt)
        {
            // Example: for oprt "A" the URL ends in
            // /api/Dashboard/DtsTireRunningMonitoringOprtArea/ + PathSegment("A"). The value is
            // not checked here before it is sent.
            string url = prefix + baseUrl + "/api/Dashboard/DtsTireRunningMonitoringOprtArea/"+PathSegment(oprt);

            WebRequest _request = WebRequest.Create(url);

            _request.Method = "GET";

            string _token = GlobarVar.GetToken();

            _request.Headers.Add("Authorization", "Bearer " + _token);

            string _output = string.Empty;

            try
            {
                WebResponse _response = _request.GetResponse();

                using (Stream _stream = _response.GetResponseStream())
                {
                    StreamReader _reader = new StreamReader(_stream);
                    _output = _reader.ReadToEnd();
                }

                _response.Close();

                JObject res = JsonConvert.DeserializeObject<JObject>(_output);
                // A success body that already contains a Flag property makes this Add throw, and
                // the action then returns Internal Error instead of the data.
                res.Add("Flag", true);

                return res;

            }
            catch (WebException webEx)
            {
                using (Stream _stream = Rest.ErrorStream(webEx))
                {
                    using (StreamReader _reader = new StreamReader(_stream))
                    {
                        _output = _reader.ReadToEnd();
                        Debug.WriteLine(_reader.ReadToEnd());
                    }
                }

                // Reached only after the error body has been read. A body that is not a JSON
                // object throws from this catch clause without being converted.
                JObject res = JsonConvert.DeserializeObject<JObject>(_output);
                res.Add("Flag", false);

                return res;
            }
            catch (Exception ex)
            {
                string errorObj = "Internal Error";

                // Only the exception message is written; its type and stack trace are not recorded
                // by this method.
                Debug.WriteLine("Error : " + ex.Message);

                JObject res = new JObject { { "Message", errorObj } };

                res.Add("Flag", false);

                return res;
            }
        }
    }
}
