/*
 * Forwards tyre-type, tyre-status, position, location-report and schedule requests from the
 * browser to a remote HTTP API and hands the API's JSON back as a JObject. Each action builds its
 * URL from the controller's prefix and baseUrl fields and attaches a bearer token from
 * GlobarVar.GetToken. POST actions also serialise an anonymous payload that includes the caller's
 * id from GetIdUser. GET actions add a boolean Flag to the parsed reply: true on success, false on
 * an HTTP error. POST actions pass the remote JSON through unchanged. An ordinary exception raised
 * inside a try becomes the fixed object {"Message":"Internal Error","Flag":false}, and every
 * remote call blocks the request thread until the API answers.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using System.Web.Mvc;
using System.Web.Script.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RFID_TMS.Models;
using RFID_TMS.Models.Extensions;

namespace RFID_TMS.Controllers
{
    public partial class MasterController : Controller
    {
       
        /// <summary>
        /// Posts {tire_type_id, current_user_id} to deleteTyreType and returns the remote JSON as
        /// it is, on both success and HTTP error replies. The steps here are build payload, open
        /// request, add token, write body, read reply, parse. The other POST actions repeat these
        /// steps line for line, so a change to one of them has to be copied into each.
        /// </summary>
        [HttpPost]
        [ValidateHeaderAntiForgeryToken]
        public JObject DeleteTyreType(String tire_type_id)
        {
            // The caller's id comes from the authenticated identity on the server side, not from a
            // request parameter, and travels in the JSON body as current_user_id.
            String current_user_id = User.Identity.GetIdUser();
            // prefix and baseUrl are joined with no separator, so they must meet exactly where the
            // host part ends. If baseUrl also ended in a slash, the URL would carry
            // "//api/Master/...".
            var request_url = $"{prefix}{baseUrl}/api/Master/deleteTyreType";
            // Stays empty until a body is read; the success path and the WebException path each
            // overwrite it before it is parsed.
            String responseData = String.Empty;

            // data request
            var requestObj = new
            {
                tire_type_id = tire_type_id,
                current_user_id = current_user_id
            };

            // get request
            WebRequest request = WebRequest.Create(request_url);
            // The method is set to POST before GetRequestStream is used, since HttpWebRequest
            // refuses to open a body stream for a GET.
            request.Method = "POST";
            // add validation token
            String accessToken = GlobarVar.GetToken();
            // A token is fetched on every call. Headers are set before the body is written because
            // HttpWebRequest forbids header changes once the request stream has been opened.
            request.Headers.Add("Authorization", "Bearer " + accessToken);


            // create request
            var serializeRequestObj = new JavaScriptSerializer().Serialize(requestObj);
            // Writes the exact body to the debug output. For tire_type_id "7" it reads
            // {"tire_type_id":"7","current_user_id":...}, where a null argument appears as JSON
            // null.
            Debug.WriteLine(serializeRequestObj);
            var sendData = Encoding.UTF8.GetBytes(serializeRequestObj);
            request.ContentType = "application/json;charset=utf-8";
            // ContentLength is the UTF-8 byte count, not the character count. A 40-character body
            // containing one "é" is 41 bytes, and HttpWebRequest rejects a write whose byte count
            // disagrees with the declared length.
            request.ContentLength = sendData.Length;
            try
            {
                // These calls run inside the try, so connection failures during the write are
                // caught below. Those failures include DNS errors and refused connections.
                Stream requestStream = request.GetRequestStream();
                requestStream.Write(sendData, 0, sendData.Length);
                // The body stream is closed before GetResponse, so all the bytes declared in
                // ContentLength have been written when the reply is requested.
                requestStream.Close();

                // GetResponse throws WebException for non-success HTTP status codes as well as for
                // network failures. That behaviour is what routes API error replies into the first
                // catch clause.
                WebResponse responses = request.GetResponse();
                using (Stream responseStream = responses.GetResponseStream())
                {
                    // StreamReader decodes as UTF-8 unless the reply starts with a byte-order mark
                    // for another encoding.
                    StreamReader readResponseStream = new StreamReader(responseStream);
                    responseData = readResponseStream.ReadToEnd();
                }
                responses.Close();

                // Succeeds only when the reply is a JSON object. A top-level array or malformed
                // text throws here and ends in the generic catch, which returns the Internal Error
                // object.
                JObject jsonResponse = JsonConvert.DeserializeObject<JObject>(responseData);
                return jsonResponse;
            }
            catch (WebException ex)
            {
                // The text read from Rest.ErrorStream(ex) is parsed and returned in place of a
                // success object, so an error body sent by the API reaches the browser unchanged.
                // An exception thrown inside this catch block, such as a parse failure, is not
                // handled by the Exception clause below and leaves the action.
                using (Stream stream = Rest.ErrorStream(ex))
                using (StreamReader reader = new StreamReader(stream))
                {
                    responseData = reader.ReadToEnd();
                    Debug.WriteLine(reader.ReadToEnd());

                }
                JObject jsonResponse = JsonConvert.DeserializeObject<JObject>(responseData);
                return jsonResponse;
            }
            catch (Exception ex)
            {
                // Only the exception message goes to the debug output. The browser receives a
                // fixed object with Flag false and no detail of the cause.
                String responseError = "Internal Error";
                Debug.WriteLine(responseError + ex.Message);
                JObject jsonResponse = new JObject { { "Message", responseError }, { "Flag", false } };
                return jsonResponse;

            }

        }



        /// <summary>
        /// Sends status_id, status_name and status_desc from the bound MasterTyreStatus model to
        /// setTyreStatus. The payload has the same shape whatever status_id holds; the action
        /// itself does not distinguish a new status from an existing one.
        /// </summary>
        [HttpPost]
        [ValidateHeaderAntiForgeryToken]
        public JObject SetTyreStatus(MasterTyreStatus model)
        {

            String current_user_id = User.Identity.GetIdUser();


            // The endpoint path is fixed text, and the only link between this action and the
            // remote route is this string.
            var request_url = $"{prefix}{baseUrl}/api/Master/setTyreStatus";
            String responseData = String.Empty;

            // data request
            var requestObj = new
            {
                status_id = model.status_id,
                status_name = model.status_name,
                status_desc = model.status_desc,
                current_user_id = current_user_id
            };

            // get request
            WebRequest request = WebRequest.Create(request_url);
            request.Method = "POST";
            // add validation token
            String accessToken = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + accessToken);


            // create request
            var serializeRequestObj = new JavaScriptSerializer().Serialize(requestObj);
            // The logged JSON holds the three model fields plus current_user_id; any field the
            // model binder left unset is serialised as null.
            Debug.WriteLine(serializeRequestObj);
            var sendData = Encoding.UTF8.GetBytes(serializeRequestObj);
            request.ContentType = "application/json;charset=utf-8";
            // Set from the encoded byte array for the same reason as in DeleteTyreType. Multi-byte
            // characters in status_name or status_desc make the byte count larger than the string
            // length.
            request.ContentLength = sendData.Length;
            try
            {
                Stream requestStream = request.GetRequestStream();
                requestStream.Write(sendData, 0, sendData.Length);
                requestStream.Close();

                WebResponse responses = request.GetResponse();
                using (Stream responseStream = responses.GetResponseStream())
                {
                    StreamReader readResponseStream = new StreamReader(responseStream);
                    responseData = readResponseStream.ReadToEnd();
                }
                responses.Close();

                // No Flag is added on this path, unlike the GET actions, so any success indicator
                // the browser sees must come from the API's own JSON.
                JObject jsonResponse = JsonConvert.DeserializeObject<JObject>(responseData);
                return jsonResponse;
            }
            catch (WebException ex)
            {
                using (Stream stream = Rest.ErrorStream(ex))
                using (StreamReader reader = new StreamReader(stream))
                {
                    responseData = reader.ReadToEnd();
                    Debug.WriteLine(reader.ReadToEnd());

                }
                // The error body is returned without a Flag as well. A caller cannot tell a
                // success reply from an error reply by shape alone unless the API marks them.
                JObject jsonResponse = JsonConvert.DeserializeObject<JObject>(responseData);
                return jsonResponse;
            }
            catch (Exception ex)
            {
                // Produces the same two-key object as the other POST actions; this object is the
                // only POST reply whose Flag this controller sets.
                String responseError = "Internal Error";
                Debug.WriteLine(responseError + ex.Message);
                JObject jsonResponse = new JObject { { "Message", responseError }, { "Flag", false } };
                return jsonResponse;

            }

        }




        /// <summary>
        /// Fetches the status list from getStatus and tags the reply. For example, a reply
        /// {"data":[...]} is returned as {"data":[...],"Flag":true}. The action carries no
        /// anti-forgery attribute and sends no user id, matching the other GET actions.
        /// </summary>
        [HttpGet]
        public JObject getTyreStatus()
        {

            var request_url = $"{prefix}{baseUrl}/api/Master/getStatus";

            // get request
            WebRequest request = WebRequest.Create(request_url);
            // A GET carries no body, so no ContentLength is set and GetRequestStream is never
            // called; the request goes straight to GetResponse.
            request.Method = "GET";
            // add validation token
            String accessToken = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + accessToken);

            String responseData = String.Empty;

            try
            {
                WebResponse responses = request.GetResponse();
                using (Stream responseStream = responses.GetResponseStream())
                {
                    StreamReader readResponseStream = new StreamReader(responseStream);
                    responseData = readResponseStream.ReadToEnd();
                }
                responses.Close();

                JObject jsonResponse = JsonConvert.DeserializeObject<JObject>(responseData);
                // JObject.Add throws when the key already exists. A success reply that already
                // contains a Flag property therefore ends in the generic catch and becomes the
                // Internal Error object.
                jsonResponse.Add("Flag", true);
                return jsonResponse;
            }
            catch (WebException ex)
            {
                using (Stream stream = Rest.ErrorStream(ex))
                using (StreamReader reader = new StreamReader(stream))
                {
                    responseData = reader.ReadToEnd();
                    Debug.WriteLine(reader.ReadToEnd());

                }
                JObject jsonResponse = JsonConvert.DeserializeObject<JObject>(responseData);
                // Flag false is appended to the parsed error body. If the error body is empty or
                // not a JSON object, the resulting exception escapes the action, because it is
                // raised inside this catch block.
                jsonResponse.Add("Flag", false);
                return jsonResponse;
            }
            catch (Exception ex)
            {
                String responseError = "Internal Error";
                Debug.WriteLine("Error : " + ex.Message);
                // Built in two steps, but it ends with the same {"Message":"Internal
                // Error","Flag":false} content as the POST actions' fallback.
                JObject jsonResponse = new JObject { { "Message", responseError } };
                jsonResponse.Add("Flag", false);
                return jsonResponse;

            }



        }


        /// <summary>
        /// Same POST flow as DeleteTyreType, with status_id as the key sent to deleteTyreStatus.
        /// The string is forwarded without checks, so an empty or missing value reaches the API as
        /// "" or null.
        /// </summary>
        [HttpPost]
        [ValidateHeaderAntiForgeryToken]
        public JObject DeleteTyreStatus(String status_id)
        {
            String current_user_id = User.Identity.GetIdUser();

            // The route name differs from the GET route getStatus, so each endpoint string has to
            // be kept in step with the API separately.
            var request_url = $"{prefix}{baseUrl}/api/Master/deleteTyreStatus";
            String responseData = String.Empty;

            // data request
            var requestObj = new
            {
                status_id = status_id,
                current_user_id = current_user_id
            };

            // get request
            WebRequest request = WebRequest.Create(request_url);
            request.Method = "POST";
            // add validation token
            String accessToken = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + accessToken);


            // create request
            var serializeRequestObj = new JavaScriptSerializer().Serialize(requestObj);
            Debug.WriteLine(serializeRequestObj);
            var sendData = Encoding.UTF8.GetBytes(serializeRequestObj);
            request.ContentType = "application/json;charset=utf-8";
            request.ContentLength = sendData.Length;
            try
            {
                Stream requestStream = request.GetRequestStream();
                requestStream.Write(sendData, 0, sendData.Length);
                requestStream.Close();

                WebResponse responses = request.GetResponse();
                using (Stream responseStream = responses.GetResponseStream())
                {
                    StreamReader readResponseStream = new StreamReader(responseStream);
                    responseData = readResponseStream.ReadToEnd();
                }
                responses.Close();

                JObject jsonResponse = JsonConvert.DeserializeObject<JObject>(responseData);
                return jsonResponse;
            }
            catch (WebException ex)
            {
                using (Stream stream = Rest.ErrorStream(ex))
                using (StreamReader reader = new StreamReader(stream))
                {
                    responseData = reader.ReadToEnd();
                    Debug.WriteLine(reader.ReadToEnd());

                }
                JObject jsonResponse = JsonConvert.DeserializeObject<JObject>(responseData);
                return jsonResponse;
            }
            catch (Exception ex)
            {
                String responseError = "Internal Error";
                Debug.WriteLine(responseError + ex.Message);
                JObject jsonResponse = new JObject { { "Message", responseError }, { "Flag", false } };
                return jsonResponse;

            }

        }


        /// <summary>
        /// The only GET action here that takes an argument; the location id goes into the URL path
        /// rather than a query string.
        /// </summary>
        [HttpGet]
        public JObject getTireByLocation(String location_id)
        {

            // EscapeDataString percent-encodes reserved characters, so "A/1 B" is sent as
            // "A%2F1%20B". The null-coalescing turns a missing id into an empty segment, giving a
            // URL that ends in "getTireByLocation/" instead of throwing on null.
            var request_url = $"{prefix}{baseUrl}/api/Master/getTireByLocation/{Uri.EscapeDataString(location_id ?? String.Empty)}";

            // get request
            WebRequest request = WebRequest.Create(request_url);
            request.Method = "GET";
            // add validation token
            String accessToken = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + accessToken);

            String responseData = String.Empty;

            try
            {
                WebResponse responses = request.GetResponse();
                using (Stream responseStream = responses.GetResponseStream())
                {
                    StreamReader readResponseStream = new StreamReader(responseStream);
                    responseData = readResponseStream.ReadToEnd();
                }
                responses.Close();

                JObject jsonResponse = JsonConvert.DeserializeObject<JObject>(responseData);
                // Flag true depends only on the HTTP status. A successful reply for a location
                // with no tyres still gets Flag true, with whatever empty content the API sends.
                jsonResponse.Add("Flag", true);
                return jsonResponse;
            }
            catch (WebException ex)
            {
                using (Stream stream = Rest.ErrorStream(ex))
                using (StreamReader reader = new StreamReader(stream))
                {
                    responseData = reader.ReadToEnd();
                    Debug.WriteLine(reader.ReadToEnd());

                }
                JObject jsonResponse = JsonConvert.DeserializeObject<JObject>(responseData);
                // An HTTP error for a bad location id returns the API's error body plus Flag
                // false, under the same escape rule as in getTyreStatus.
                jsonResponse.Add("Flag", false);
                return jsonResponse;
            }
            catch (Exception ex)
            {
                String responseError = "Internal Error";
                Debug.WriteLine("Error : " + ex.Message);
                JObject jsonResponse = new JObject { { "Message", responseError } };
                jsonResponse.Add("Flag", false);
                return jsonResponse;

            }



        }

        /// <summary>
        /// Forwards position_id, position_name and date_created as plain strings to setPositions.
        /// date_created is not parsed here, so its format is exactly what the browser posted.
        /// </summary>
        [HttpPost]
        [ValidateHeaderAntiForgeryToken]
        public JObject SetPosition(string position_id, string position_name, string date_created)
        {

            String current_user_id = User.Identity.GetIdUser();


            // The remote route is plural while the action name is singular; only this string ties
            // them together.
            var request_url = $"{prefix}{baseUrl}/api/Master/setPositions";
            String responseData = String.Empty;

            // data request
            var requestObj = new
            {
                position_id = position_id,
                position_name = position_name,
                date_created = date_created,
                current_user_id = current_user_id
            };

            // get request
            WebRequest request = WebRequest.Create(request_url);
            request.Method = "POST";
            // add validation token
            String accessToken = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + accessToken);


            // create request
            var serializeRequestObj = new JavaScriptSerializer().Serialize(requestObj);
            Debug.WriteLine(serializeRequestObj);
            var sendData = Encoding.UTF8.GetBytes(serializeRequestObj);
            request.ContentType = "application/json;charset=utf-8";
            request.ContentLength = sendData.Length;
            try
            {
                Stream requestStream = request.GetRequestStream();
                requestStream.Write(sendData, 0, sendData.Length);
                requestStream.Close();

                WebResponse responses = request.GetResponse();
                using (Stream responseStream = responses.GetResponseStream())
                {
                    StreamReader readResponseStream = new StreamReader(responseStream);
                    responseData = readResponseStream.ReadToEnd();
                }
                responses.Close();

                // The reply is parsed and returned with no Flag added, as in the other POST
                // actions.
                JObject jsonResponse = JsonConvert.DeserializeObject<JObject>(responseData);
                return jsonResponse;
            }
            catch (WebException ex)
            {
                using (Stream stream = Rest.ErrorStream(ex))
                using (StreamReader reader = new StreamReader(stream))
                {
                    responseData = reader.ReadToEnd();
                    Debug.WriteLine(reader.ReadToEnd());

                }
                JObject jsonResponse = JsonConvert.DeserializeObject<JObject>(responseData);
                return jsonResponse;
            }
            catch (Exception ex)
            {
                String responseError = "Internal Error";
                Debug.WriteLine(responseError + ex.Message);
                JObject jsonResponse = new JObject { { "Message", responseError }, { "Flag", false } };
                return jsonResponse;

            }

        }

        /// <summary>
        /// Reads the position list from getPositions and follows the same GET flow and Flag rules
        /// as getTyreStatus, including the exception on a duplicate Flag key.
        /// </summary>
        [HttpGet]
        public JObject getPositions()
        {

            var request_url = $"{prefix}{baseUrl}/api/Master/getPositions";

            // get request
            WebRequest request = WebRequest.Create(request_url);
            request.Method = "GET";
            // add validation token
            String accessToken = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + accessToken);

            String responseData = String.Empty;

            try
            {
                WebResponse responses = request.GetResponse();
                using (Stream responseStream = responses.GetResponseStream())
                {
                    StreamReader readResponseStream = new StreamReader(responseStream);
                    responseData = readResponseStream.ReadToEnd();
                }
                responses.Close();

                JObject jsonResponse = JsonConvert.DeserializeObject<JObject>(responseData);
                // A Flag property in the API reply would make this Add throw and turn the success
                // into the Internal Error object.
                jsonResponse.Add("Flag", true);
                return jsonResponse;
            }
            catch (WebException ex)
            {
                using (Stream stream = Rest.ErrorStream(ex))
                using (StreamReader reader = new StreamReader(stream))
                {
                    responseData = reader.ReadToEnd();
                    Debug.WriteLine(reader.ReadToEnd());

                }
                JObject jsonResponse = JsonConvert.DeserializeObject<JObject>(responseData);
                jsonResponse.Add("Flag", false);
                return jsonResponse;
            }
            catch (Exception ex)
            {
                String responseError = "Internal Error";
                Debug.WriteLine("Error : " + ex.Message);
                JObject jsonResponse = new JObject { { "Message", responseError } };
                jsonResponse.Add("Flag", false);
                return jsonResponse;
            }



        }

        /// <summary>
        /// Reads the location list used for report filtering from getLocationFilterReport. The
        /// action takes no arguments, so any filtering happens on the API or the browser side, not
        /// here.
        /// </summary>
        [HttpGet]
        public JObject getLocationFilterReport()
        {

            var request_url = $"{prefix}{baseUrl}/api/Master/getLocationFilterReport";

            // get request
            WebRequest request = WebRequest.Create(request_url);
            request.Method = "GET";
            // add validation token
            String accessToken = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + accessToken);

            String responseData = String.Empty;

            try
            {
                WebResponse responses = request.GetResponse();
                using (Stream responseStream = responses.GetResponseStream())
                {
                    StreamReader readResponseStream = new StreamReader(responseStream);
                    responseData = readResponseStream.ReadToEnd();
                }
                responses.Close();

                // Same parse-then-tag sequence as the other GET actions; a reply that is a bare
                // JSON array throws during parsing and yields Flag false with Internal Error.
                JObject jsonResponse = JsonConvert.DeserializeObject<JObject>(responseData);
                jsonResponse.Add("Flag", true);
                return jsonResponse;
            }
            catch (WebException ex)
            {
                using (Stream stream = Rest.ErrorStream(ex))
                using (StreamReader reader = new StreamReader(stream))
                {
                    responseData = reader.ReadToEnd();
                    Debug.WriteLine(reader.ReadToEnd());

                }
                JObject jsonResponse = JsonConvert.DeserializeObject<JObject>(responseData);
                jsonResponse.Add("Flag", false);
                return jsonResponse;
            }
            catch (Exception ex)
            {
                String responseError = "Internal Error";
                Debug.WriteLine("Error : " + ex.Message);
                JObject jsonResponse = new JObject { { "Message", responseError } };
                jsonResponse.Add("Flag", false);
                return jsonResponse;
            }



        }

        /// <summary>
        /// Posts {position_id, current_user_id} to deletePositions. Apart from the key name and URL
        /// it is identical to DeleteTyreType, including returning error bodies unchanged.
        /// </summary>
        [HttpPost]
        [ValidateHeaderAntiForgeryToken]
        public JObject DeletePosition(String position_id)
        {
            String current_user_id = User.Identity.GetIdUser();

            // Plural route again, matching setPositions rather than the singular action name.
            var request_url = $"{prefix}{baseUrl}/api/Master/deletePositions";
            String responseData = String.Empty;

            // data request
            var requestObj = new
            {
                position_id = position_id,
                current_user_id = current_user_id
            };

            // get request
            WebRequest request = WebRequest.Create(request_url);
            request.Method = "POST";
            // add validation token
            String accessToken = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + accessToken);


            // create request
            var serializeRequestObj = new JavaScriptSerializer().Serialize(requestObj);
            Debug.WriteLine(serializeRequestObj);
            var sendData = Encoding.UTF8.GetBytes(serializeRequestObj);
            request.ContentType = "application/json;charset=utf-8";
            request.ContentLength = sendData.Length;
            try
            {
                Stream requestStream = request.GetRequestStream();
                requestStream.Write(sendData, 0, sendData.Length);
                requestStream.Close();

                WebResponse responses = request.GetResponse();
                using (Stream responseStream = responses.GetResponseStream())
                {
                    StreamReader readResponseStream = new StreamReader(responseStream);
                    responseData = readResponseStream.ReadToEnd();
                }
                responses.Close();

                JObject jsonResponse = JsonConvert.DeserializeObject<JObject>(responseData);
                return jsonResponse;
            }
            catch (WebException ex)
            {
                using (Stream stream = Rest.ErrorStream(ex))
                using (StreamReader reader = new StreamReader(stream))
                {
                    responseData = reader.ReadToEnd();
                    Debug.WriteLine(reader.ReadToEnd());

                }
                JObject jsonResponse = JsonConvert.DeserializeObject<JObject>(responseData);
                return jsonResponse;
            }
            catch (Exception ex)
            {
                String responseError = "Internal Error";
                Debug.WriteLine(responseError + ex.Message);
                JObject jsonResponse = new JObject { { "Message", responseError }, { "Flag", false } };
                return jsonResponse;

            }

        }

        /// <summary>
        /// Sends one schedule entry described by year, month, date, group_id, location_id and
        /// shift_id, plus date_created. Every value is forwarded as a string with no validation, so
        /// month "13" or an empty date reaches the API unchanged.
        /// </summary>
        [HttpPost]
        [ValidateHeaderAntiForgeryToken]
        public JObject SetSchedule(string year, string month, string date, string group_id,string location_id, string shift_id, string date_created)
        {

            String current_user_id = User.Identity.GetIdUser();


            var request_url = $"{prefix}{baseUrl}/api/Master/setSchedule";
            String responseData = String.Empty;

            // data request
            var requestObj = new
            {
                year = year,
                month = month,
                date = date,
                location_id = location_id,
                group_id = group_id,
                shift_id = shift_id,
                date_created = date_created,
                current_user_id = current_user_id
            };

            // get request
            WebRequest request = WebRequest.Create(request_url);
            request.Method = "POST";
            // add validation token
            String accessToken = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + accessToken);


            // create request
            var serializeRequestObj = new JavaScriptSerializer().Serialize(requestObj);
            Debug.WriteLine(serializeRequestObj);
            var sendData = Encoding.UTF8.GetBytes(serializeRequestObj);
            request.ContentType = "application/json;charset=utf-8";
            request.ContentLength = sendData.Length;
            try
            {
                Stream requestStream = request.GetRequestStream();
                requestStream.Write(sendData, 0, sendData.Length);
                requestStream.Close();

                WebResponse responses = request.GetResponse();
                using (Stream responseStream = responses.GetResponseStream())
                {
                    StreamReader readResponseStream = new StreamReader(responseStream);
                    responseData = readResponseStream.ReadToEnd();
                }
                responses.Close();

                // No Flag is added; the browser sees the API's own success or error JSON.
                JObject jsonResponse = JsonConvert.DeserializeObject<JObject>(responseData);
                return jsonResponse;
            }
            catch (WebException ex)
            {
                using (Stream stream = Rest.ErrorStream(ex))
                using (StreamReader reader = new StreamReader(stream))
                {
                    responseData = reader.ReadToEnd();
                    Debug.WriteLine(reader.ReadToEnd());

                }
                JObject jsonResponse = JsonConvert.DeserializeObject<JObject>(responseData);
                return jsonResponse;
            }
            catch (Exception ex)
            {
                String responseError = "Internal Error";
                Debug.WriteLine(responseError + ex.Message);
                JObject jsonResponse = new JObject { { "Message", responseError }, { "Flag", false } };
                return jsonResponse;

            }

        }

        /// <summary>
        /// Reads the schedule list from the getTeamSchedule route; the action name and the remote
        /// route name differ.
        /// </summary>
        [HttpGet]
        public JObject getSchedule()
        {

            var request_url = $"{prefix}{baseUrl}/api/Master/getTeamSchedule";

            // get request
            WebRequest request = WebRequest.Create(request_url);
            request.Method = "GET";
            // add validation token
            String accessToken = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + accessToken);

            String responseData = String.Empty;

            try
            {
                WebResponse responses = request.GetResponse();
                using (Stream responseStream = responses.GetResponseStream())
                {
                    StreamReader readResponseStream = new StreamReader(responseStream);
                    responseData = readResponseStream.ReadToEnd();
                }
                responses.Close();

                JObject jsonResponse = JsonConvert.DeserializeObject<JObject>(responseData);
                // Tagged with Flag true after parsing, under the same duplicate-key rule as
                // getTyreStatus.
                jsonResponse.Add("Flag", true);
                return jsonResponse;
            }
            catch (WebException ex)
            {
                using (Stream stream = Rest.ErrorStream(ex))
                using (StreamReader reader = new StreamReader(stream))
                {
                    responseData = reader.ReadToEnd();
                    Debug.WriteLine(reader.ReadToEnd());

                }
                JObject jsonResponse = JsonConvert.DeserializeObject<JObject>(responseData);
                jsonResponse.Add("Flag", false);
                return jsonResponse;
            }
            catch (Exception ex)
            {
                String responseError = "Internal Error";
                Debug.WriteLine("Error : " + ex.Message);
                JObject jsonResponse = new JObject { { "Message", responseError } };
                jsonResponse.Add("Flag", false);
                return jsonResponse;
            }



        }

        /// <summary>
        /// Takes the same seven arguments as SetSchedule and sends an identical payload shape to
        /// deleteSchedule. There is no single id: the entry to remove is described by all of its
        /// fields, so the browser has to post the full set.
        /// </summary>
        [HttpPost]
        [ValidateHeaderAntiForgeryToken]
        public JObject DeleteSchedule(string year, string month, string date, string group_id,string location_id, string shift_id, string date_created)
        {
            String current_user_id = User.Identity.GetIdUser();

            // Only this URL differs from SetSchedule; the payload construction below is the same.
            var request_url = $"{prefix}{baseUrl}/api/Master/deleteSchedule";
            String responseData = String.Empty;

            // data request
            var requestObj = new
            {
                year = year,
                month = month,
                date = date,
                location_id = location_id,
                group_id = group_id,
                shift_id = shift_id,
                date_created = date_created,
                current_user_id = current_user_id
            };

            // get request
            WebRequest request = WebRequest.Create(request_url);
            request.Method = "POST";
            // add validation token
            String accessToken = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + accessToken);


            // create request
            var serializeRequestObj = new JavaScriptSerializer().Serialize(requestObj);
            Debug.WriteLine(serializeRequestObj);
            var sendData = Encoding.UTF8.GetBytes(serializeRequestObj);
            request.ContentType = "application/json;charset=utf-8";
            request.ContentLength = sendData.Length;
            try
            {
                Stream requestStream = request.GetRequestStream();
                requestStream.Write(sendData, 0, sendData.Length);
                requestStream.Close();

                WebResponse responses = request.GetResponse();
                using (Stream responseStream = responses.GetResponseStream())
                {
                    StreamReader readResponseStream = new StreamReader(responseStream);
                    responseData = readResponseStream.ReadToEnd();
                }
                responses.Close();

                JObject jsonResponse = JsonConvert.DeserializeObject<JObject>(responseData);
                return jsonResponse;
            }
            catch (WebException ex)
            {
                using (Stream stream = Rest.ErrorStream(ex))
                using (StreamReader reader = new StreamReader(stream))
                {
                    responseData = reader.ReadToEnd();
                    Debug.WriteLine(reader.ReadToEnd());

                }
                JObject jsonResponse = JsonConvert.DeserializeObject<JObject>(responseData);
                return jsonResponse;
            }
            catch (Exception ex)
            {
                String responseError = "Internal Error";
                Debug.WriteLine(responseError + ex.Message);
                JObject jsonResponse = new JObject { { "Message", responseError }, { "Flag", false } };
                return jsonResponse;

            }

        }

        /// <summary>
        /// Posts a batch of schedule-employee data to setTeamScheduleEmployees. dataSE is one
        /// string and is serialised as a JSON string value, not as nested JSON. For example,
        /// browser text [{"id":1}] arrives as "dataSE":"[{\"id\":1}]", and the API has to parse it
        /// a second time.
        /// </summary>
        [HttpPost]
        [ValidateHeaderAntiForgeryToken]
        public JObject SetScheduleEmpoyee(string date_created, string dataSE)
        {

            String current_user_id = User.Identity.GetIdUser();


            var request_url = $"{prefix}{baseUrl}/api/Master/setTeamScheduleEmployees";
            String responseData = String.Empty;

            // data request
            var requestObj = new
            {
                date_created = date_created,
                dataSE = dataSE,
                current_user_id = current_user_id
            };

            // get request
            WebRequest request = WebRequest.Create(request_url);
            request.Method = "POST";
            // add validation token
            String accessToken = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + accessToken);


            // create request
            var serializeRequestObj = new JavaScriptSerializer().Serialize(requestObj);
            Debug.WriteLine(serializeRequestObj);
            var sendData = Encoding.UTF8.GetBytes(serializeRequestObj);
            request.ContentType = "application/json;charset=utf-8";
            // The byte length grows with dataSE. Escaping quotes adds one byte per quote, so the
            // 11-character text [{"id":1}] takes 15 bytes once serialised.
            request.ContentLength = sendData.Length;
            try
            {
                Stream requestStream = request.GetRequestStream();
                requestStream.Write(sendData, 0, sendData.Length);
                requestStream.Close();

                WebResponse responses = request.GetResponse();
                using (Stream responseStream = responses.GetResponseStream())
                {
                    StreamReader readResponseStream = new StreamReader(responseStream);
                    responseData = readResponseStream.ReadToEnd();
                }
                responses.Close();

                // Returned without a Flag, like every POST action in this controller.
                JObject jsonResponse = JsonConvert.DeserializeObject<JObject>(responseData);
                return jsonResponse;
            }
            catch (WebException ex)
            {
                using (Stream stream = Rest.ErrorStream(ex))
                using (StreamReader reader = new StreamReader(stream))
                {
                    responseData = reader.ReadToEnd();
                    Debug.WriteLine(reader.ReadToEnd());

                }
                JObject jsonResponse = JsonConvert.DeserializeObject<JObject>(responseData);
                return jsonResponse;
            }
            catch (Exception ex)
            {
                // Same fallback as the other POST actions: the cause goes only to the debug
                // output, and the browser receives Message "Internal Error" with Flag false.
                String responseError = "Internal Error";
                Debug.WriteLine(responseError + ex.Message);
                JObject jsonResponse = new JObject { { "Message", responseError }, { "Flag", false } };
                return jsonResponse;

            }

        }


    }
}
