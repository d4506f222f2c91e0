/*
 * Relays browser requests from MVC actions to a backend HTTP API and hands the backend's JSON back
 * to the caller. Each action builds a URL from the prefix and baseUrl fields, a route, and caller
 * values. It attaches a bearer token fetched from GlobarVar.GetToken, sends the request
 * synchronously through WebRequest, and parses the reply body into a JObject. The GET actions add
 * Flag true when the backend answers with success, and Flag false when it answers with an error
 * status, whose body is read through Rest.ErrorStream. Any other exception inside the try block
 * yields a fixed Message plus Flag false. The two POST actions send a JSON body that carries the
 * signed-in user's id, and they return the backend's object without adding Flag except on that
 * fixed fallback.
 */
using System;
using System.Web;
using System.Web.Mvc;
using System.Net;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RFID_TMS.Models;
using RFID_TMS.Models.Extensions;
using System.Web.Script.Serialization;
using System.Text;
namespace RFID_TMS.Controllers
{
    public partial class MasterController : Controller
    {
        /// <summary>
        /// Looks up tires for a search term at the backend's getTireWorkshopBeforeScrap route and
        /// returns the backend's JSON object plus a Flag property. Most GET actions below repeat
        /// this request, read, parse and catch sequence, changing only the route and the path
        /// values.
        /// </summary>
        [HttpGet]
        public JObject getMasterTireWSBeforeScrap(string request_term)
        {
            string result = string.Empty;
            // The term goes through EncodePathSegment and becomes the single segment after the
            // route. For a term "T100", the URL is prefix, baseUrl,
            // "/api/Master/getTireWorkshopBeforeScrap/" and the helper's output for "T100", joined
            // in that order.
            string url = prefix+baseUrl + "/api/Master/getTireWorkshopBeforeScrap/" + EncodePathSegment(request_term);
            WebRequest request = WebRequest.Create(url);
            request.Method = "GET";
            // A token is fetched on every call and sent as a bearer Authorization header. Headers
            // must be added before GetResponse, because a WebRequest does not accept header
            // changes once it has been sent.
            var token = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + token + "");

            try
            {
                // GetResponse sends the request and blocks until the backend answers. A
                // non-success HTTP status arrives as a WebException rather than as a response, so
                // control moves to the first catch.
                WebResponse response = request.GetResponse();
                using (Stream stream = response.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(stream);
                    // The whole body is read into one string because DeserializeObject needs the
                    // complete JSON text before it can build the object.
                    result = reader.ReadToEnd();

                }
                response.Close();
                // DeserializeObject<JObject> needs the body to be a JSON object. A top-level array
                // or non-JSON text throws here, and the general catch below turns that into the
                // Internal Error result.
                JObject jObj = JsonConvert.DeserializeObject<JObject>(result);
                // JObject.Add throws if the key already exists. A backend body that already holds
                // a Flag property therefore also ends in the general catch, with Flag false and no
                // backend data.
                jObj.Add("Flag", true);
                return jObj;
            }
            catch (WebException WebExcp)
            {
                // Reached when the backend replied with an error status or the request failed at
                // the network level. The error body is read from the stream that Rest.ErrorStream
                // supplies, so the backend's own error JSON reaches the caller.
                using (Stream stream = Rest.ErrorStream(WebExcp))
                {
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        result = reader.ReadToEnd();
                        System.Diagnostics.Debug.WriteLine(reader.ReadToEnd());
                    }
                }


                // The parse and Add run inside a catch block, so anything thrown here is not
                // handled by the sibling catch (Exception). It leaves the action as an unhandled
                // exception instead of a Flag false object.
                JObject jObj = JsonConvert.DeserializeObject<JObject>(result);
                jObj.Add("Flag", false);
                return jObj;
            }
            catch (Exception e)
            {
                // Any other failure in the try block ends here, such as a malformed body or a
                // duplicate Flag key. e.Message goes only to debug output.
                string ErrorInfo = "Internal Error";

                System.Diagnostics.Debug.WriteLine("Error : " + e.Message);

                // This result carries only Message and Flag, so callers receive no backend data on
                // this path.
                JObject jObj = new JObject { { "Message", ErrorInfo } };
                jObj.Add("Flag", false);
                return jObj;
            }
        }
        /// <summary>
        /// Fetches disposal records for a date range at getTireDisposal, scoped by the signed-in
        /// user's id, with the same Flag handling as getMasterTireWSBeforeScrap.
        /// </summary>
        [HttpGet]
        public JObject getMasterTireDisposal(string strDateStart, string strDateEnd)
        {
            // The user id is read from the signed-in identity rather than from a request
            // parameter, so the browser does not choose which user id is sent.
            var user_id = this.User.Identity.GetIdUser();
            string result = string.Empty;
            // The path segments are positional: start date, end date, then user id. The date
            // strings are not parsed or checked here, so they must already be in whatever form the
            // backend route accepts.
            string url = prefix+baseUrl + "/api/Master/getTireDisposal/" + EncodePathSegment(strDateStart) + "/" + EncodePathSegment(strDateEnd) +"/" + user_id;
            WebRequest request = WebRequest.Create(url);
            request.Method = "GET";
            var token = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + token + "");

            try
            {
                // The send, read, parse and Flag steps match the action above. A non-success
                // status again skips straight to the WebException catch.
                WebResponse response = request.GetResponse();
                using (Stream stream = response.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(stream);
                    result = reader.ReadToEnd();

                }
                response.Close();
                JObject jObj = JsonConvert.DeserializeObject<JObject>(result);
                // On success the backend's properties pass through unchanged and only Flag true is
                // added beside them.
                jObj.Add("Flag", true);
                return jObj;
            }
            catch (WebException WebExcp)
            {
                // The error body is read the same way as in getMasterTireWSBeforeScrap. A failure
                // to parse it propagates out of the action.
                using (Stream stream = Rest.ErrorStream(WebExcp))
                {
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        result = reader.ReadToEnd();
                        System.Diagnostics.Debug.WriteLine(reader.ReadToEnd());
                    }
                }


                JObject jObj = JsonConvert.DeserializeObject<JObject>(result);
                jObj.Add("Flag", false);
                return jObj;
            }
            catch (Exception e)
            {
                // Any other failure collapses into the fixed Internal Error object with Flag
                // false.
                string ErrorInfo = "Internal Error";

                System.Diagnostics.Debug.WriteLine("Error : " + e.Message);

                JObject jObj = new JObject { { "Message", ErrorInfo } };
                jObj.Add("Flag", false);
                return jObj;
            }
        }
        /// <summary>
        /// Fetches the detail lines of one disposal, identified by its number, at
        /// getTireDisposalDetail. Request and result handling match the other GET actions.
        /// </summary>
        [HttpGet]
        public JObject getMasterTireDisposalDetail(string disposal_no)
        {
            string result = string.Empty;
            // disposal_no is encoded and used as the only segment after the route.
            string url = prefix+baseUrl + "/api/Master/getTireDisposalDetail/" + EncodePathSegment(disposal_no);
            WebRequest request = WebRequest.Create(url);
            request.Method = "GET";
            var token = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + token + "");

            try
            {
                WebResponse response = request.GetResponse();
                using (Stream stream = response.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(stream);
                    result = reader.ReadToEnd();

                }
                response.Close();
                // A reply that is valid JSON but not an object throws here and is reported as
                // Internal Error rather than passed through.
                JObject jObj = JsonConvert.DeserializeObject<JObject>(result);
                jObj.Add("Flag", true);
                return jObj;
            }
            catch (WebException WebExcp)
            {
                using (Stream stream = Rest.ErrorStream(WebExcp))
                {
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        result = reader.ReadToEnd();
                        System.Diagnostics.Debug.WriteLine(reader.ReadToEnd());
                    }
                }


                // A WebException whose body is JSON has Flag false added, so callers can branch on
                // Flag whether or not the backend sent one of its own.
                JObject jObj = JsonConvert.DeserializeObject<JObject>(result);
                jObj.Add("Flag", false);
                return jObj;
            }
            catch (Exception e)
            {
                string ErrorInfo = "Internal Error";

                System.Diagnostics.Debug.WriteLine("Error : " + e.Message);

                JObject jObj = new JObject { { "Message", ErrorInfo } };
                jObj.Add("Flag", false);
                return jObj;
            }
        }
        /// <summary>
        /// Fetches the reason list from a fixed route. No caller value enters the URL, so no
        /// segment encoding is needed.
        /// </summary>
        [HttpGet]
        public JObject getMasterReason()
        {
            string result = string.Empty;
            string url = prefix+baseUrl + "/api/Master/getReason";
            WebRequest request = WebRequest.Create(url);
            request.Method = "GET";
            var token = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + token + "");

            try
            {
                // The send and read steps match the other GET actions. Flag is true only when the
                // backend returned a success status and an object body.
                WebResponse response = request.GetResponse();
                using (Stream stream = response.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(stream);
                    result = reader.ReadToEnd();

                }
                response.Close();
                JObject jObj = JsonConvert.DeserializeObject<JObject>(result);
                jObj.Add("Flag", true);
                return jObj;
            }
            catch (WebException WebExcp)
            {
                // The error body of a failed reason lookup is passed through with Flag false.
                using (Stream stream = Rest.ErrorStream(WebExcp))
                {
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        result = reader.ReadToEnd();
                        System.Diagnostics.Debug.WriteLine(reader.ReadToEnd());
                    }
                }


                JObject jObj = JsonConvert.DeserializeObject<JObject>(result);
                jObj.Add("Flag", false);
                return jObj;
            }
            catch (Exception e)
            {
                string ErrorInfo = "Internal Error";

                System.Diagnostics.Debug.WriteLine("Error : " + e.Message);

                JObject jObj = new JObject { { "Message", ErrorInfo } };
                jObj.Add("Flag", false);
                return jObj;
            }
        }
        /// <summary>
        /// Fetches the area damage list from the fixed getAreaDamage route. This differs from
        /// getMasterAreaDamage at the end of the file, which takes an inspection setup id and calls
        /// getSAMAreaDamage.
        /// </summary>
        [HttpGet]
        public JObject getMasterListAreaDamage()
        {
            string result = string.Empty;
            string url = prefix+baseUrl + "/api/Master/getAreaDamage";
            WebRequest request = WebRequest.Create(url);
            request.Method = "GET";
            var token = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + token + "");

            try
            {
                WebResponse response = request.GetResponse();
                using (Stream stream = response.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(stream);
                    result = reader.ReadToEnd();

                }
                response.Close();
                // Parsing and the Flag addition follow the same rules as in the first action,
                // including the failure on a duplicate Flag key.
                JObject jObj = JsonConvert.DeserializeObject<JObject>(result);
                jObj.Add("Flag", true);
                return jObj;
            }
            catch (WebException WebExcp)
            {
                using (Stream stream = Rest.ErrorStream(WebExcp))
                {
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        result = reader.ReadToEnd();
                        System.Diagnostics.Debug.WriteLine(reader.ReadToEnd());
                    }
                }


                JObject jObj = JsonConvert.DeserializeObject<JObject>(result);
                jObj.Add("Flag", false);
                return jObj;
            }
            catch (Exception e)
            {
                // Other failures return the fixed message, and the exception text is only written
                // to debug output.
                string ErrorInfo = "Internal Error";

                System.Diagnostics.Debug.WriteLine("Error : " + e.Message);

                JObject jObj = new JObject { { "Message", ErrorInfo } };
                jObj.Add("Flag", false);
                return jObj;
            }
        }
        /// <summary>
        /// Posts a reason's id and name, together with the signed-in user's id, to setReason.
        /// Unlike the GET actions, it returns the backend's object without adding Flag on success
        /// or on an HTTP error. Flag therefore appears only if the backend sends one or the general
        /// catch runs.
        /// </summary>
        [HttpPost]
        [ValidateHeaderAntiForgeryToken]
        public JObject setMasterReason(MasterReason model)
        {
            var user_id = this.User.Identity.GetIdUser();
            string url = prefix+baseUrl + "/api/Master/setReason";
            string result = string.Empty;
            // The anonymous object fixes the JSON property names the backend receives: reason_id,
            // reason_name and user_id. Renaming a member here renames the JSON key in the request
            // body.
            var tag = new
            {
                reason_id = model.reason_id,
                reason_name = model.reason_name,
                user_id = user_id
            };

            WebRequest request = WebRequest.Create(url);
            request.Method = "POST";
            var token = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + token + "");
            // JavaScriptSerializer turns the anonymous object into JSON text, and that same text
            // is written to debug output on the next line.
            string postData = new JavaScriptSerializer().Serialize(tag);
            System.Diagnostics.Debug.WriteLine(postData);
            // ContentLength must be the UTF-8 byte count, not the string length. A reason name
            // "Café" is 4 characters but 5 bytes, so a character count would declare a body
            // shorter than the bytes written. ContentType and ContentLength are both set before
            // the request stream is opened.
            var byteArray = Encoding.UTF8.GetBytes(postData);
            request.ContentType = "application/json;charset=utf-8";
            request.ContentLength = byteArray.Length;
            try
            {
                // The body has to be written and the request stream closed before GetResponse is
                // called. Closing the stream completes the body declared by ContentLength.
                Stream dataStream = request.GetRequestStream();
                dataStream.Write(byteArray, 0, byteArray.Length);
                dataStream.Close();
                WebResponse response = request.GetResponse();
                // dataStream is reused to hold the response stream, and the using block disposes
                // it once the body has been read.
                using (dataStream = response.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(dataStream);
                    result = reader.ReadToEnd();
                }
                response.Close();
                // No Flag is added on success; the backend's object is returned as it arrived.
                JObject jObj = JsonConvert.DeserializeObject<JObject>(result);
                return jObj;
            }
            catch (WebException WebExcp)
            {
                // The error body from the backend is read through Rest.ErrorStream, as in the GET
                // actions.
                using (Stream stream = Rest.ErrorStream(WebExcp))
                {
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        result = reader.ReadToEnd();
                        System.Diagnostics.Debug.WriteLine(reader.ReadToEnd());
                    }
                }


                // The error object is returned without Flag false. Callers must rely on the
                // backend's own properties to tell that the save failed.
                JObject jObj = JsonConvert.DeserializeObject<JObject>(result);
                return jObj;
            }
            catch (Exception e)
            {
                string ErrorInfo = "Internal Error";

                System.Diagnostics.Debug.WriteLine(ErrorInfo + e.Message);

                // Only this fallback branch of the action adds Flag, set to false inside the
                // initializer together with the fixed message.
                JObject jObj = new JObject { { "Message", ErrorInfo }, { "Flag", false } };
                return jObj;
            }

        }
        /// <summary>
        /// Posts a reason id and the signed-in user's id to deleteReason. Serialization, the
        /// byte-count ContentLength and the write, close, then read order match setMasterReason.
        /// </summary>
        [HttpPost]
        [ValidateHeaderAntiForgeryToken]
        public JObject DelReason(string reason_id)
        {
            var user_id = this.User.Identity.GetIdUser();

            string url = prefix+baseUrl + "/api/Master/deleteReason";
            string result = string.Empty;
            // The JSON keys are reason_id and user_id. reason_id is forwarded as the string
            // received, with no check here that it is present.
            var tag = new
            {
                reason_id = reason_id,
                user_id = user_id,
            };

            WebRequest request = WebRequest.Create(url);
            request.Method = "POST";
            var token = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + token + "");
            string postData = new JavaScriptSerializer().Serialize(tag);
            System.Diagnostics.Debug.WriteLine(postData);
            var byteArray = Encoding.UTF8.GetBytes(postData);
            request.ContentType = "application/json;charset=utf-8";
            // As in setMasterReason, the declared length is the UTF-8 byte count of postData.
            request.ContentLength = byteArray.Length;
            try
            {
                // The request stream must be closed before GetResponse; otherwise the declared
                // body is not complete when the response is requested.
                Stream dataStream = request.GetRequestStream();
                dataStream.Write(byteArray, 0, byteArray.Length);
                dataStream.Close();
                WebResponse response = request.GetResponse();
                using (dataStream = response.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(dataStream);
                    result = reader.ReadToEnd();
                }
                response.Close();
                // The backend's reply is returned as is, with no Flag added.
                JObject jObj = JsonConvert.DeserializeObject<JObject>(result);
                return jObj;
            }
            catch (WebException WebExcp)
            {
                using (Stream stream = Rest.ErrorStream(WebExcp))
                {
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        result = reader.ReadToEnd();
                        System.Diagnostics.Debug.WriteLine(reader.ReadToEnd());
                    }
                }


                // An HTTP error body is also returned without Flag. A body that is not a JSON
                // object throws out of this catch.
                JObject jObj = JsonConvert.DeserializeObject<JObject>(result);
                return jObj;
            }
            catch (Exception e)
            {
                string ErrorInfo = "Internal Error";

                System.Diagnostics.Debug.WriteLine(ErrorInfo + e.Message);

                // The fallback is the only place in this action where Flag false is set.
                JObject jObj = new JObject { { "Message", ErrorInfo }, { "Flag", false } };
                return jObj;
            }

        }
        /// <summary>
        /// Searches tires by a serial number term at getTireBySerialNumberCustom, with the same
        /// Flag rules as the other GET actions.
        /// </summary>
        [HttpGet]
        public JObject getTireSerialNumberCustom(string request_term)
        {
            string result = string.Empty;
            // The term is encoded and used as the single segment after the route.
            string url = prefix+baseUrl + "/api/Master/getTireBySerialNumberCustom/" + EncodePathSegment(request_term);
            WebRequest request = WebRequest.Create(url);
            request.Method = "GET";
            var token = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + token + "");

            try
            {
                WebResponse response = request.GetResponse();
                using (Stream stream = response.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(stream);
                    result = reader.ReadToEnd();

                }
                response.Close();
                // An object body gains Flag true. Any other body shape or a duplicate Flag key
                // ends in the general catch.
                JObject jObj = JsonConvert.DeserializeObject<JObject>(result);
                jObj.Add("Flag", true);
                return jObj;
            }
            catch (WebException WebExcp)
            {
                using (Stream stream = Rest.ErrorStream(WebExcp))
                {
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        result = reader.ReadToEnd();
                        System.Diagnostics.Debug.WriteLine(reader.ReadToEnd());
                    }
                }


                // The backend's error body passes through with Flag false.
                JObject jObj = JsonConvert.DeserializeObject<JObject>(result);
                jObj.Add("Flag", false);
                return jObj;
            }
            catch (Exception e)
            {
                string ErrorInfo = "Internal Error";

                System.Diagnostics.Debug.WriteLine("Error : " + e.Message);

                JObject jObj = new JObject { { "Message", ErrorInfo } };
                jObj.Add("Flag", false);
                return jObj;
            }
        }

        /// <summary>
        /// Reads a tracking detail report under /api/Report rather than /api/Master. The backend is
        /// addressed by three positional path values.
        /// </summary>
        [HttpGet]
        public JObject getRptTrackingDetail(string sn,string process_id,string inspection_no)
        {
            string result = string.Empty;
            // Each value is encoded on its own and joined with slashes in the order sn,
            // process_id, inspection_no. Swapping two arguments changes which value the backend
            // reads in each position.
            string url = prefix + baseUrl + "/api/Report/getRptTrackingDetail/" + EncodePathSegment(sn) + "/" + EncodePathSegment(process_id) + "/" + EncodePathSegment(inspection_no);
            WebRequest request = WebRequest.Create(url);
            request.Method = "GET";
            var token = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + token + "");

            try
            {
                WebResponse response = request.GetResponse();
                using (Stream stream = response.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(stream);
                    result = reader.ReadToEnd();

                }
                response.Close();
                // The report object gains Flag true on success. If it already holds Flag, the
                // duplicate-key exception sends it to the general catch.
                JObject jObj = JsonConvert.DeserializeObject<JObject>(result);
                jObj.Add("Flag", true);
                return jObj;
            }
            catch (WebException WebExcp)
            {
                using (Stream stream = Rest.ErrorStream(WebExcp))
                {
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        result = reader.ReadToEnd();
                        System.Diagnostics.Debug.WriteLine(reader.ReadToEnd());
                    }
                }


                // Error bodies from the report route gain Flag false, the same as the Master
                // routes.
                JObject jObj = JsonConvert.DeserializeObject<JObject>(result);
                jObj.Add("Flag", false);
                return jObj;
            }
            catch (Exception e)
            {
                string ErrorInfo = "Internal Error";

                System.Diagnostics.Debug.WriteLine("Error : " + e.Message);

                JObject jObj = new JObject { { "Message", ErrorInfo } };
                jObj.Add("Flag", false);
                return jObj;
            }
        }

        /// <summary>
        /// Fetches the tracking report for one tire code, also under /api/Report.
        /// </summary>
        [HttpGet]
        public JObject getRptTracking(string tire_code)
        {
            string result = string.Empty;
            // tire_code is encoded and used as the only segment after the route.
            string url = prefix + baseUrl + "/api/Report/getRptTracking/" + EncodePathSegment(tire_code) ;
            WebRequest request = WebRequest.Create(url);
            request.Method = "GET";
            var token = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + token + "");

            try
            {
                WebResponse response = request.GetResponse();
                using (Stream stream = response.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(stream);
                    result = reader.ReadToEnd();

                }
                response.Close();
                // Success parsing and the Flag addition follow the same rules as the other GET
                // actions.
                JObject jObj = JsonConvert.DeserializeObject<JObject>(result);
                jObj.Add("Flag", true);
                return jObj;
            }
            catch (WebException WebExcp)
            {
                using (Stream stream = Rest.ErrorStream(WebExcp))
                {
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        result = reader.ReadToEnd();
                        System.Diagnostics.Debug.WriteLine(reader.ReadToEnd());
                    }
                }


                JObject jObj = JsonConvert.DeserializeObject<JObject>(result);
                jObj.Add("Flag", false);
                return jObj;
            }
            catch (Exception e)
            {
                // Any non-HTTP failure returns the fixed Internal Error object.
                string ErrorInfo = "Internal Error";

                System.Diagnostics.Debug.WriteLine("Error : " + e.Message);

                JObject jObj = new JObject { { "Message", ErrorInfo } };
                jObj.Add("Flag", false);
                return jObj;
            }
        }

        /// <summary>
        /// Looks up tires by a search term at the getTireForDisposal route, with the same request
        /// and Flag handling as getMasterTireWSBeforeScrap.
        /// </summary>
        [HttpGet]
        public JObject getMasterTireForDispose(string request_term)
        {
            string result = string.Empty;
            // The encoded term is the last segment of the path.
            string url =  prefix + baseUrl + "/api/Master/getTireForDisposal/" + EncodePathSegment(request_term);
            WebRequest request = WebRequest.Create(url);
            request.Method = "GET";
            var token = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + token + "");

            try
            {
                WebResponse response = request.GetResponse();
                using (Stream stream = response.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(stream);
                    result = reader.ReadToEnd();

                }
                response.Close();
                JObject jObj = JsonConvert.DeserializeObject<JObject>(result);
                jObj.Add("Flag", true);
                return jObj;
            }
            catch (WebException WebExcp)
            {
                using (Stream stream = Rest.ErrorStream(WebExcp))
                {
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        result = reader.ReadToEnd();
                        System.Diagnostics.Debug.WriteLine(reader.ReadToEnd());
                    }
                }


                // A failed lookup returns the backend's error object with Flag false added.
                JObject jObj = JsonConvert.DeserializeObject<JObject>(result);
                jObj.Add("Flag", false);
                return jObj;
            }
            catch (Exception e)
            {
                string ErrorInfo = "Internal Error";

                System.Diagnostics.Debug.WriteLine("Error : " + e.Message);

                JObject jObj = new JObject { { "Message", ErrorInfo } };
                jObj.Add("Flag", false);
                return jObj;
            }
        }
        /// <summary>
        /// Looks up tires by a serial number term at getTireBySerialNumberForTracking, with the
        /// same Flag rules as the other lookups.
        /// </summary>
        [HttpGet]
        public JObject getMasterTireForTracking(string request_term)
        {
            string result = string.Empty;
            // The encoded term is the only value in the path after the route.
            string url = prefix + baseUrl + "/api/Master/getTireBySerialNumberForTracking/" + EncodePathSegment(request_term);
            WebRequest request = WebRequest.Create(url);
            request.Method = "GET";
            var token = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + token + "");

            try
            {
                WebResponse response = request.GetResponse();
                using (Stream stream = response.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(stream);
                    result = reader.ReadToEnd();

                }
                response.Close();
                JObject jObj = JsonConvert.DeserializeObject<JObject>(result);
                jObj.Add("Flag", true);
                return jObj;
            }
            catch (WebException WebExcp)
            {
                using (Stream stream = Rest.ErrorStream(WebExcp))
                {
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        result = reader.ReadToEnd();
                        System.Diagnostics.Debug.WriteLine(reader.ReadToEnd());
                    }
                }


                // Error bodies are passed through with Flag false. Parse failures here propagate
                // out of the action.
                JObject jObj = JsonConvert.DeserializeObject<JObject>(result);
                jObj.Add("Flag", false);
                return jObj;
            }
            catch (Exception e)
            {
                string ErrorInfo = "Internal Error";

                System.Diagnostics.Debug.WriteLine("Error : " + e.Message);

                JObject jObj = new JObject { { "Message", ErrorInfo } };
                jObj.Add("Flag", false);
                return jObj;
            }
        }
        /// <summary>
        /// Fetches axis data for one vehicle id from getAxisByVehicle.
        /// </summary>
        [HttpGet]
        public JObject getMasterAxisByVehicle(string vehicle_id)
        {
            string result = string.Empty;
            // vehicle_id is encoded and used as the single segment after the route.
            string url =  prefix + baseUrl + "/api/Master/getAxisByVehicle/" + EncodePathSegment(vehicle_id) ;
            WebRequest request = WebRequest.Create(url);
            request.Method = "GET";
            var token = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + token + "");

            try
            {
                WebResponse response = request.GetResponse();
                using (Stream stream = response.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(stream);
                    result = reader.ReadToEnd();

                }
                response.Close();
                // The returned object holds the backend's axis data plus Flag true.
                JObject jObj = JsonConvert.DeserializeObject<JObject>(result);
                jObj.Add("Flag", true);
                return jObj;
            }
            catch (WebException WebExcp)
            {
                using (Stream stream = Rest.ErrorStream(WebExcp))
                {
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        result = reader.ReadToEnd();
                        System.Diagnostics.Debug.WriteLine(reader.ReadToEnd());
                    }
                }


                JObject jObj = JsonConvert.DeserializeObject<JObject>(result);
                jObj.Add("Flag", false);
                return jObj;
            }
            catch (Exception e)
            {
                // Non-HTTP failures return the fixed message with Flag false.
                string ErrorInfo = "Internal Error";

                System.Diagnostics.Debug.WriteLine("Error : " + e.Message);

                JObject jObj = new JObject { { "Message", ErrorInfo } };
                jObj.Add("Flag", false);
                return jObj;
            }
        }
        #region Area Damage
        /// <summary>
        /// Fetches area damage entries for one inspection setup id from getSAMAreaDamage. This
        /// differs from the parameterless getMasterListAreaDamage, which reads the getAreaDamage
        /// route.
        /// </summary>
        [HttpGet]
        public JObject getMasterAreaDamage(string inspect_setup_id)
        {
            string result = string.Empty;
            // inspect_setup_id is encoded and used as the only path segment after the route.
            string url = prefix + baseUrl + "/api/Master/getSAMAreaDamage/" + EncodePathSegment(inspect_setup_id);
            WebRequest request = WebRequest.Create(url);
            request.Method = "GET";
            var token = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + token + "");

            try
            {
                WebResponse response = request.GetResponse();
                using (Stream stream = response.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(stream);
                    result = reader.ReadToEnd();

                }
                response.Close();
                // Parsing requires a JSON object body, and Flag true is added only when no Flag
                // key already exists.
                JObject jObj = JsonConvert.DeserializeObject<JObject>(result);
                jObj.Add("Flag", true);
                return jObj;
            }
            catch (WebException WebExcp)
            {
                using (Stream stream = Rest.ErrorStream(WebExcp))
                {
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        result = reader.ReadToEnd();
                        System.Diagnostics.Debug.WriteLine(reader.ReadToEnd());
                    }
                }


                // The backend's error object is returned with Flag false, which callers check in
                // the same way as for every other GET action here.
                JObject jObj = JsonConvert.DeserializeObject<JObject>(result);
                jObj.Add("Flag", false);
                return jObj;
            }
            catch (Exception e)
            {
                string ErrorInfo = "Internal Error";

                System.Diagnostics.Debug.WriteLine("Error : " + e.Message);

                // This fallback keeps the Message and Flag shape used by the other GET actions'
                // fallbacks.
                JObject jObj = new JObject { { "Message", ErrorInfo } };
                jObj.Add("Flag", false);
                return jObj;
            }
        }
        #endregion
    }
}
