/*
 * Forwards browser calls for axis types, tire lookups, location lists, receive details and scrap
 * records to a backend HTTP API, and hands the backend's JSON back as a JObject. Every action
 * builds its URL from the shared prefix and baseUrl plus a fixed route, adds a bearer token from
 * GlobarVar.GetToken, and reads the whole reply as text before parsing it. GET actions put their
 * arguments into the path through EncodePathSegment and add a Flag property: true for a success
 * status, false for an error status. POST actions send a JSON body that includes the signed-in
 * user's id and return the backend's body without adding Flag. Any other failure gives a JObject
 * whose Message is Internal Error and whose Flag is false.
 */
using Microsoft.AspNet.Identity;

using System;
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Web.Configuration;

using RFID_TMS.Models;
using RFID_TMS.Models.Extensions;
using System.Web.Script.Serialization;
using Dapper;

namespace RFID_TMS.Controllers
{
    public partial class MasterController : Controller
    {
        /// <summary>
        /// Turns one caller-supplied value into a single path segment for a backend URL.
        /// Uri.EscapeDataString percent-encodes reserved characters, so a slash inside the value
        /// cannot split it into two segments. It leaves unreserved characters such as '.' as they
        /// are, which is why the dot-only case needs the extra check.
        /// </summary>
        private static string EncodePathSegment(string value)
        {
            // null is treated as empty. An empty result also passes the dot check, and Replace on
            // an empty string returns it unchanged, so the URL ends in a bare slash. Examples:
            // "A-12" stays "A-12", "a.b" stays "a.b" because it has a non-dot character, ".."
            // becomes "%2E%2E", and "x/y" becomes "x%2Fy".
            var escaped = Uri.EscapeDataString(value ?? string.Empty);
            // A value made only of dots ("..") would step up a level of the backend path.
            return escaped.Trim('.').Length == 0 ? escaped.Replace(".", "%2E") : escaped;
        }

        /// <summary>
        /// Posts an axis type create-or-update to the setAxisType route. It copies axis_type,
        /// axis_type_name, data and is_update from the bound model and adds the signed-in user's
        /// id. For both a success status and an error status, the backend's JSON is returned
        /// exactly as parsed, with no Flag added here. The client therefore has to read whatever
        /// status fields the backend puts in its body.
        /// </summary>
        [HttpPost]
        [ValidateHeaderAntiForgeryToken]
        public JObject setMasterAxisType(MasterAxisType model)
        {
            // user_id comes from the signed-in identity, not from the posted model.
            var userId = this.User.Identity.GetIdUser();

            // The route is fixed, so nothing from the model reaches the URL of this POST; all
            // model values travel in the body.
            string url = prefix + baseUrl + $"/api/Master/setAxisType";
            string responseText = string.Empty;
            // The anonymous object's property names become the JSON keys the backend reads, so
            // renaming a property changes the wire format.
            var data = new
            {
                axis_type = model.axis_type,
                axis_type_name = model.axis_type_name,
                data = model.data,
                is_update = model.is_update,
                user_id = userId
            };

            // WebRequest.Create chooses the request type from the URL scheme. For http or https,
            // GetResponse throws WebException when the reply has a non-success status.
            WebRequest request = WebRequest.Create(url);
            request.Method = "POST";

            // The token is fetched on every call. Headers have to be in place before the request
            // stream is opened, because they cannot be changed once the body is being written.
            var tokenJwt = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + tokenJwt);

            // JavaScriptSerializer keeps the anonymous property names as given. The JSON,
            // including the user id, is also echoed to the debug output.
            string json = new JavaScriptSerializer().Serialize(data);
            Debug.WriteLine(json);

            // ContentLength counts bytes, not characters. For example, {"a":"é"} is 9 characters
            // but 10 UTF-8 bytes, so using json.Length would declare a body one byte too short.
            byte[] byteArray = Encoding.UTF8.GetBytes(json);

            request.ContentType = "application/json;charset=utf-8";
            // This must be set before GetRequestStream, and the number of bytes written has to
            // match it exactly.
            request.ContentLength = byteArray.Length;

            try
            {
                // Writing and then closing the request stream completes the body. Only after that
                // does GetResponse send the request and wait for the reply.
                Stream dataStream = request.GetRequestStream();
                dataStream.Write(byteArray, 0, byteArray.Length);
                dataStream.Close();

                // On http or https a non-success status surfaces here as a WebException, so the
                // lines below only handle success replies.
                WebResponse response = request.GetResponse();
                using (dataStream = response.GetResponseStream())
                {
                    // The whole body is read as text before parsing. The using block disposes the
                    // response stream before response.Close runs.
                    StreamReader reader = new StreamReader(dataStream);
                    responseText = reader.ReadToEnd();
                }

                response.Close();

                // The parsed body is returned untouched. A body that is not a JSON object makes
                // DeserializeObject throw, and the general catch below turns that into Internal
                // Error.
                var parsed = JsonConvert.DeserializeObject<JObject>(responseText);

                return parsed;


            }
            catch (WebException err)
            {
                // An error reply can still carry a body. The stream that Rest.ErrorStream returns
                // for this exception is read in full, so the backend's own error JSON reaches the
                // client.
                using (Stream errorStream = Rest.ErrorStream(err))
                {
                    using (StreamReader reader = new StreamReader(errorStream))
                    {
                        responseText = reader.ReadToEnd();
                        Debug.WriteLine(reader.ReadToEnd());
                    }
                }

                // The error JSON is returned unchanged and without an added Flag. For this POST,
                // success and failure can only be told apart from fields the backend itself sends.
                var parsed = JsonConvert.DeserializeObject<JObject>(responseText);

                return parsed;

            }
            catch (Exception e)
            {
                // Catches failures other than WebException, such as a success body that fails to
                // parse. The client gets a fixed message with Flag false, and the exception text
                // goes only to the debug output.
                string message = "Internal Error";
                Debug.WriteLine(message + e.Message);

                var parsed = new JObject { { "Message", message }, { "Flag", false } };
                return parsed;
            }
        }


        /// <summary>
        /// Asks the deleteAxisType route to remove the axis type named by model.axis_type. The
        /// payload keeps the same shape as the one in setMasterAxisType, and the request flow and
        /// error handling match that action step for step.
        /// </summary>
        [HttpPost]
        [ValidateHeaderAntiForgeryToken]
        public JObject DelAxisType(MasterAxisType model)
        {
            var userId = this.User.Identity.GetIdUser();

            string url = prefix + baseUrl + $"/api/Master/deleteAxisType";
            string responseText = string.Empty;
            // Only axis_type comes from the model. axis_type_name "0", empty data and is_update
            // "false" are fixed strings, so any other values in the model are ignored by the
            // delete.
            var data = new
            {
                axis_type = model.axis_type,
                axis_type_name = "0",
                data = "",
                is_update = "false",
                user_id = userId
            };

            WebRequest request = WebRequest.Create(url);
            request.Method = "POST";

            var tokenJwt = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + tokenJwt);

            string json = new JavaScriptSerializer().Serialize(data);
            Debug.WriteLine(json);

            byte[] byteArray = Encoding.UTF8.GetBytes(json);

            request.ContentType = "application/json;charset=utf-8";
            request.ContentLength = byteArray.Length;

            try
            {
                Stream dataStream = request.GetRequestStream();
                dataStream.Write(byteArray, 0, byteArray.Length);
                dataStream.Close();

                WebResponse response = request.GetResponse();
                using (dataStream = response.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(dataStream);
                    responseText = reader.ReadToEnd();
                }

                response.Close();

                var parsed = JsonConvert.DeserializeObject<JObject>(responseText);

                return parsed;


            }
            catch (WebException err)
            {
                // As in setMasterAxisType, the backend's error body is parsed and returned without
                // a Flag.
                using (Stream errorStream = Rest.ErrorStream(err))
                {
                    using (StreamReader reader = new StreamReader(errorStream))
                    {
                        responseText = reader.ReadToEnd();
                        Debug.WriteLine(reader.ReadToEnd());
                    }
                }

                var parsed = JsonConvert.DeserializeObject<JObject>(responseText);

                return parsed;

            }
            catch (Exception e)
            {
                string message = "Internal Error";
                Debug.WriteLine(message + e.Message);

                var parsed = new JObject { { "Message", message }, { "Flag", false } };
                return parsed;
            }
        }



        /// <summary>
        /// Fetches tire data for a search term from the getTireCustom route. The term goes into the
        /// path as one escaped segment: "AB 12" is sent as ".../getTireCustom/AB%2012", and a null
        /// or empty term gives a URL ending in "/getTireCustom/". Unlike the POST actions, the GET
        /// actions carry no anti-forgery attribute.
        /// </summary>
        [HttpGet]
        public JObject getMasterTireCustom(string request_term)
        {

            string url = prefix + baseUrl + $"/api/Master/getTireCustom/" + EncodePathSegment(request_term);
            WebRequest request = WebRequest.Create(url);
            request.Method = "GET";

            var tokenJwt = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + tokenJwt);

            string responseText = string.Empty;

            try
            {
                // GetResponse both sends the GET and waits for the reply. A non-success status
                // jumps to the WebException handler.
                WebResponse response = request.GetResponse();
                using (Stream data = response.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(data);
                    responseText = reader.ReadToEnd();
                }

                response.Close();

                // GET actions add Flag to the parsed body, here set to true. If the body is not a
                // JSON object, or already has a Flag property, DeserializeObject or JObject.Add
                // throws, and the general catch returns Internal Error instead of the backend's
                // data.
                var parsed = JsonConvert.DeserializeObject<JObject>(responseText);
                parsed.Add("Flag", true);
                return parsed;

            }
            catch (WebException error)
            {
                // The error body is read from the stream that Rest.ErrorStream returns and is
                // parsed the same way as a success body.
                using (Stream data = Rest.ErrorStream(error))
                {
                    using (StreamReader reader = new StreamReader(data))
                    {
                        responseText = reader.ReadToEnd();
                        Debug.WriteLine(reader.ReadToEnd());
                    }
                }

                var parsed = JsonConvert.DeserializeObject<JObject>(responseText);
                // Flag false marks an error status while keeping every field the backend returned.
                parsed.Add("Flag", false);
                return parsed;

            }
            catch (Exception e)
            {
                string message = "Internal Error";
                Debug.WriteLine("Error : " + e.Message);

                // This fallback result holds only Message and Flag. None of the backend's fields
                // are present, because no reply was parsed.
                var parsed = new JObject { { "Message", message } };
                parsed.Add("Flag", false);
                return parsed;
            }
        }


        /// <summary>
        /// Reads receive details by receive number from the Report controller's getRptReceiveDetail
        /// route; the other lookups use Master routes. The number is escaped as one segment, so
        /// "R/01" arrives as "R%2F01". Flag handling matches getMasterTireCustom.
        /// </summary>
        [HttpGet]
        public JObject getMasterReceiveDetail(string receive_no)
        {

            string url = prefix + baseUrl + $"/api/Report/getRptReceiveDetail/" + EncodePathSegment(receive_no);
            WebRequest request = WebRequest.Create(url);
            request.Method = "GET";

            var tokenJwt = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + tokenJwt);

            string responseText = string.Empty;

            try
            {
                WebResponse response = request.GetResponse();
                using (Stream data = response.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(data);
                    responseText = reader.ReadToEnd();
                }

                response.Close();

                // Flag true is added only after the body has parsed as an object, so a caller that
                // sees Flag true also has the backend's fields next to it.
                var parsed = JsonConvert.DeserializeObject<JObject>(responseText);
                parsed.Add("Flag", true);
                return parsed;

            }
            catch (WebException error)
            {
                using (Stream data = Rest.ErrorStream(error))
                {
                    using (StreamReader reader = new StreamReader(data))
                    {
                        responseText = reader.ReadToEnd();
                        Debug.WriteLine(reader.ReadToEnd());
                    }
                }

                var parsed = JsonConvert.DeserializeObject<JObject>(responseText);
                parsed.Add("Flag", false);
                return parsed;

            }
            catch (Exception e)
            {
                string message = "Internal Error";
                Debug.WriteLine("Error : " + e.Message);

                var parsed = new JObject { { "Message", message } };
                parsed.Add("Flag", false);
                return parsed;
            }
        }



        /// <summary>
        /// Looks up tires by search term through the getTireNotRegistered route. It uses the same
        /// single escaped segment and the same Flag rules as getMasterTireCustom.
        /// </summary>
        [HttpGet]
        public JObject getMasterTireNotReg(string request_term)
        {

            string url = prefix + baseUrl + $"/api/Master/getTireNotRegistered/" + EncodePathSegment(request_term);
            WebRequest request = WebRequest.Create(url);
            request.Method = "GET";

            var tokenJwt = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + tokenJwt);

            string responseText = string.Empty;

            try
            {
                WebResponse response = request.GetResponse();
                using (Stream data = response.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(data);
                    responseText = reader.ReadToEnd();
                }

                response.Close();

                var parsed = JsonConvert.DeserializeObject<JObject>(responseText);
                parsed.Add("Flag", true);
                return parsed;

            }
            catch (WebException error)
            {
                using (Stream data = Rest.ErrorStream(error))
                {
                    using (StreamReader reader = new StreamReader(data))
                    {
                        responseText = reader.ReadToEnd();
                        Debug.WriteLine(reader.ReadToEnd());
                    }
                }

                var parsed = JsonConvert.DeserializeObject<JObject>(responseText);
                parsed.Add("Flag", false);
                return parsed;

            }
            catch (Exception e)
            {
                string message = "Internal Error";
                Debug.WriteLine("Error : " + e.Message);

                var parsed = new JObject { { "Message", message } };
                parsed.Add("Flag", false);
                return parsed;
            }
        }



        /// <summary>
        /// Posts a delete for one registration to delRegister. The body carries ID_Register exactly
        /// as bound, plus the signed-in user's id. Nothing here checks ID_Register, so a null value
        /// is still sent, serialized as JSON null. As with the other POSTs, the backend's body is
        /// returned as parsed, for success or error status, without an added Flag.
        /// </summary>
        [HttpPost]
        [ValidateHeaderAntiForgeryToken]
        public JObject DelTireRegister(string ID_Register)
        {
            var userId = this.User.Identity.GetIdUser();

            string url = prefix + baseUrl + $"/api/Master/delRegister";
            string responseText = string.Empty;
            // Only these two keys are sent, and the property names are the JSON keys.
            var data = new
            {
                ID_Register = ID_Register,
                user_id = userId
            };

            WebRequest request = WebRequest.Create(url);
            request.Method = "POST";

            var tokenJwt = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + tokenJwt);

            string json = new JavaScriptSerializer().Serialize(data);
            Debug.WriteLine(json);

            byte[] byteArray = Encoding.UTF8.GetBytes(json);

            request.ContentType = "application/json;charset=utf-8";
            request.ContentLength = byteArray.Length;

            try
            {
                Stream dataStream = request.GetRequestStream();
                dataStream.Write(byteArray, 0, byteArray.Length);
                dataStream.Close();

                WebResponse response = request.GetResponse();
                using (dataStream = response.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(dataStream);
                    responseText = reader.ReadToEnd();
                }

                response.Close();

                var parsed = JsonConvert.DeserializeObject<JObject>(responseText);

                return parsed;


            }
            catch (WebException err)
            {
                using (Stream errorStream = Rest.ErrorStream(err))
                {
                    using (StreamReader reader = new StreamReader(errorStream))
                    {
                        responseText = reader.ReadToEnd();
                        Debug.WriteLine(reader.ReadToEnd());
                    }
                }

                var parsed = JsonConvert.DeserializeObject<JObject>(responseText);

                return parsed;

            }
            catch (Exception e)
            {
                string message = "Internal Error";
                Debug.WriteLine(message + e.Message);

                // This is the only outcome of this POST where the action itself sets Flag, here to
                // false.
                var parsed = new JObject { { "Message", message }, { "Flag", false } };
                return parsed;
            }
        }


        /// <summary>
        /// Gets the location filter list. The first path segment is the literal 0 and the second is
        /// isWH, escaped, so isWH "1" gives ".../getListLocationFilter/0/1". isWH is passed through
        /// as text and is not checked against any set of values here.
        /// </summary>
        [HttpGet]
        public JObject getListLocationFilter(string isWH)
        {

            string url = prefix + baseUrl + $"/api/Master/getListLocationFilter/0/" + EncodePathSegment(isWH);
            WebRequest request = WebRequest.Create(url);
            request.Method = "GET";

            var tokenJwt = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + tokenJwt);

            string responseText = string.Empty;

            try
            {
                WebResponse response = request.GetResponse();
                using (Stream data = response.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(data);
                    responseText = reader.ReadToEnd();
                }

                response.Close();

                var parsed = JsonConvert.DeserializeObject<JObject>(responseText);
                parsed.Add("Flag", true);
                return parsed;

            }
            catch (WebException error)
            {
                using (Stream data = Rest.ErrorStream(error))
                {
                    using (StreamReader reader = new StreamReader(data))
                    {
                        responseText = reader.ReadToEnd();
                        Debug.WriteLine(reader.ReadToEnd());
                    }
                }

                var parsed = JsonConvert.DeserializeObject<JObject>(responseText);
                parsed.Add("Flag", false);
                return parsed;

            }
            catch (Exception e)
            {
                string message = "Internal Error";
                Debug.WriteLine("Error : " + e.Message);

                var parsed = new JObject { { "Message", message } };
                parsed.Add("Flag", false);
                return parsed;
            }
        }

        /// <summary>
        /// Gets the disposal location list from getListLocationFilterDispose with the fixed segment
        /// 0. It takes no input, so the URL is identical on every call; only the token can vary.
        /// </summary>
        [HttpGet]
        public JObject getListLocationFilterForDispose()
        {

            string url = prefix + baseUrl + $"/api/Master/getListLocationFilterDispose/0";
            WebRequest request = WebRequest.Create(url);
            request.Method = "GET";

            var tokenJwt = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + tokenJwt);

            string responseText = string.Empty;

            try
            {
                WebResponse response = request.GetResponse();
                using (Stream data = response.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(data);
                    responseText = reader.ReadToEnd();
                }

                response.Close();

                var parsed = JsonConvert.DeserializeObject<JObject>(responseText);
                parsed.Add("Flag", true);
                return parsed;

            }
            catch (WebException error)
            {
                using (Stream data = Rest.ErrorStream(error))
                {
                    using (StreamReader reader = new StreamReader(data))
                    {
                        responseText = reader.ReadToEnd();
                        Debug.WriteLine(reader.ReadToEnd());
                    }
                }

                var parsed = JsonConvert.DeserializeObject<JObject>(responseText);
                parsed.Add("Flag", false);
                return parsed;

            }
            catch (Exception e)
            {
                string message = "Internal Error";
                Debug.WriteLine("Error : " + e.Message);

                var parsed = new JObject { { "Message", message } };
                parsed.Add("Flag", false);
                return parsed;
            }
        }


        /// <summary>
        /// Queries the getTireOutboundForInbound route by search term and location id.
        /// </summary>
        [HttpGet]
        public JObject getTireOutbound(string request_term, string location_id)
        {

            // Each value is escaped separately and the two are joined with a literal slash. Term
            // "T 1" and location "5" give ".../getTireOutboundForInbound/T%201/5". A slash inside
            // either value is encoded, so it cannot move the other value into a different path
            // position.
            string url = prefix + baseUrl + $"/api/Master/getTireOutboundForInbound/" + EncodePathSegment(request_term) + "/" + EncodePathSegment(location_id);
            WebRequest request = WebRequest.Create(url);
            request.Method = "GET";

            var tokenJwt = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + tokenJwt);

            string responseText = string.Empty;

            try
            {
                WebResponse response = request.GetResponse();
                using (Stream data = response.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(data);
                    responseText = reader.ReadToEnd();
                }

                response.Close();

                var parsed = JsonConvert.DeserializeObject<JObject>(responseText);
                parsed.Add("Flag", true);
                return parsed;

            }
            catch (WebException error)
            {
                using (Stream data = Rest.ErrorStream(error))
                {
                    using (StreamReader reader = new StreamReader(data))
                    {
                        responseText = reader.ReadToEnd();
                        Debug.WriteLine(reader.ReadToEnd());
                    }
                }

                var parsed = JsonConvert.DeserializeObject<JObject>(responseText);
                parsed.Add("Flag", false);
                return parsed;

            }
            catch (Exception e)
            {
                string message = "Internal Error";
                Debug.WriteLine("Error : " + e.Message);

                var parsed = new JObject { { "Message", message } };
                parsed.Add("Flag", false);
                return parsed;
            }
        }


        /// <summary>
        /// Queries getTireForOutbound with a search term and is_send as two escaped segments. An
        /// empty is_send leaves an empty last segment: "A1" and "" give
        /// ".../getTireForOutbound/A1/".
        /// </summary>
        [HttpGet]
        public JObject getTireForOutbound(string request_term, string is_send)
        {

            string url = prefix + baseUrl + $"/api/Master/getTireForOutbound/" + EncodePathSegment(request_term) + "/" + EncodePathSegment(is_send);
            WebRequest request = WebRequest.Create(url);
            request.Method = "GET";

            var tokenJwt = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + tokenJwt);

            string responseText = string.Empty;

            try
            {
                WebResponse response = request.GetResponse();
                using (Stream data = response.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(data);
                    responseText = reader.ReadToEnd();
                }

                response.Close();

                var parsed = JsonConvert.DeserializeObject<JObject>(responseText);
                parsed.Add("Flag", true);
                return parsed;

            }
            catch (WebException error)
            {
                using (Stream data = Rest.ErrorStream(error))
                {
                    using (StreamReader reader = new StreamReader(data))
                    {
                        responseText = reader.ReadToEnd();
                        Debug.WriteLine(reader.ReadToEnd());
                    }
                }

                var parsed = JsonConvert.DeserializeObject<JObject>(responseText);
                parsed.Add("Flag", false);
                return parsed;

            }
            catch (Exception e)
            {
                string message = "Internal Error";
                Debug.WriteLine("Error : " + e.Message);

                var parsed = new JObject { { "Message", message } };
                parsed.Add("Flag", false);
                return parsed;
            }
        }

        /// <summary>
        /// Sends the same two-segment request as getTireForOutbound, but to the
        /// getTireForOutboundConsWH route. The two actions differ only in that route name, so a
        /// change to the handling of one usually needs the same change in the other.
        /// </summary>
        [HttpGet]
        public JObject getTireForOutboundConsWH(string request_term, string is_send)
        {

            string url = prefix + baseUrl + $"/api/Master/getTireForOutboundConsWH/" + EncodePathSegment(request_term) + "/" + EncodePathSegment(is_send);
            WebRequest request = WebRequest.Create(url);
            request.Method = "GET";

            var tokenJwt = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + tokenJwt);

            string responseText = string.Empty;

            try
            {
                WebResponse response = request.GetResponse();
                using (Stream data = response.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(data);
                    responseText = reader.ReadToEnd();
                }

                response.Close();

                var parsed = JsonConvert.DeserializeObject<JObject>(responseText);
                parsed.Add("Flag", true);
                return parsed;

            }
            catch (WebException error)
            {
                using (Stream data = Rest.ErrorStream(error))
                {
                    using (StreamReader reader = new StreamReader(data))
                    {
                        responseText = reader.ReadToEnd();
                        Debug.WriteLine(reader.ReadToEnd());
                    }
                }

                var parsed = JsonConvert.DeserializeObject<JObject>(responseText);
                parsed.Add("Flag", false);
                return parsed;

            }
            catch (Exception e)
            {
                string message = "Internal Error";
                Debug.WriteLine("Error : " + e.Message);

                var parsed = new JObject { { "Message", message } };
                parsed.Add("Flag", false);
                return parsed;
            }
        }



        /// <summary>
        /// Looks up tires by search term at getTireDismantled. It uses one escaped segment and the
        /// same Flag rules as the other single-term GETs.
        /// </summary>
        [HttpGet]
        public JObject getMasterTireDismantled(string request_term)
        {

            string url = prefix + baseUrl + $"/api/Master/getTireDismantled/" + EncodePathSegment(request_term);
            WebRequest request = WebRequest.Create(url);
            request.Method = "GET";

            var tokenJwt = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + tokenJwt);

            string responseText = string.Empty;

            try
            {
                WebResponse response = request.GetResponse();
                using (Stream data = response.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(data);
                    responseText = reader.ReadToEnd();
                }

                response.Close();

                var parsed = JsonConvert.DeserializeObject<JObject>(responseText);
                parsed.Add("Flag", true);
                return parsed;

            }
            catch (WebException error)
            {
                using (Stream data = Rest.ErrorStream(error))
                {
                    using (StreamReader reader = new StreamReader(data))
                    {
                        responseText = reader.ReadToEnd();
                        Debug.WriteLine(reader.ReadToEnd());
                    }
                }

                var parsed = JsonConvert.DeserializeObject<JObject>(responseText);
                parsed.Add("Flag", false);
                return parsed;

            }
            catch (Exception e)
            {
                string message = "Internal Error";
                Debug.WriteLine("Error : " + e.Message);

                var parsed = new JObject { { "Message", message } };
                parsed.Add("Flag", false);
                return parsed;
            }
        }


        /// <summary>
        /// Lists scrap records for a date range and the signed-in user. Both date strings are
        /// escaped but otherwise passed through as text, so their format is whatever the client
        /// sent. The user id is read from the identity on every call.
        /// </summary>
        [HttpGet]
        public JObject getMasterTireScrap(string strDateStart, string strDateEnd)
        {
            var userId = this.User.Identity.GetIdUser();

            // The user id is appended as is, after the two escaped dates. Start "S", end "E" and
            // user id 7 give ".../getTireScrap/S/E/7". A start value of "d/m/y" would become the
            // single segment "d%2Fm%2Fy".
            string url = prefix + baseUrl + $"/api/Master/getTireScrap/" + EncodePathSegment(strDateStart) + "/" + EncodePathSegment(strDateEnd) + "/" + userId;
            WebRequest request = WebRequest.Create(url);
            request.Method = "GET";

            var tokenJwt = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + tokenJwt);

            string responseText = string.Empty;

            try
            {
                WebResponse response = request.GetResponse();
                using (Stream data = response.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(data);
                    responseText = reader.ReadToEnd();
                }

                response.Close();

                var parsed = JsonConvert.DeserializeObject<JObject>(responseText);
                parsed.Add("Flag", true);
                return parsed;

            }
            catch (WebException error)
            {
                using (Stream data = Rest.ErrorStream(error))
                {
                    using (StreamReader reader = new StreamReader(data))
                    {
                        responseText = reader.ReadToEnd();
                        Debug.WriteLine(reader.ReadToEnd());
                    }
                }

                var parsed = JsonConvert.DeserializeObject<JObject>(responseText);
                parsed.Add("Flag", false);
                return parsed;

            }
            catch (Exception e)
            {
                string message = "Internal Error";
                Debug.WriteLine("Error : " + e.Message);

                var parsed = new JObject { { "Message", message } };
                parsed.Add("Flag", false);
                return parsed;
            }
        }


        /// <summary>
        /// Fetches the detail of one scrap record by scrap_no at getTireScrapDetail. The number is
        /// one escaped segment, and the reply follows the same Flag rules as the other GET actions.
        /// </summary>
        [HttpGet]
        public JObject getMasterTireScrapDetail(string scrap_no)
        {

            string url = prefix + baseUrl + $"/api/Master/getTireScrapDetail/" + EncodePathSegment(scrap_no);
            WebRequest request = WebRequest.Create(url);
            request.Method = "GET";

            var tokenJwt = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + tokenJwt);

            string responseText = string.Empty;

            try
            {
                WebResponse response = request.GetResponse();
                using (Stream data = response.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(data);
                    responseText = reader.ReadToEnd();
                }

                response.Close();

                // As in the other GET actions, a reply whose parsing or Flag insertion throws is
                // reported as Internal Error with Flag false, not as the backend's body.
                var parsed = JsonConvert.DeserializeObject<JObject>(responseText);
                parsed.Add("Flag", true);
                return parsed;

            }
            catch (WebException error)
            {
                using (Stream data = Rest.ErrorStream(error))
                {
                    using (StreamReader reader = new StreamReader(data))
                    {
                        responseText = reader.ReadToEnd();
                        Debug.WriteLine(reader.ReadToEnd());
                    }
                }

                var parsed = JsonConvert.DeserializeObject<JObject>(responseText);
                parsed.Add("Flag", false);
                return parsed;

            }
            catch (Exception e)
            {
                string message = "Internal Error";
                Debug.WriteLine("Error : " + e.Message);

                var parsed = new JObject { { "Message", message } };
                parsed.Add("Flag", false);
                return parsed;
            }
        }
    }




}
