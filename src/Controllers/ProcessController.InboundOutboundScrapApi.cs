/*
 * Relays tire-process requests from the web client to a backend REST service and hands the
 * backend's JSON back to the caller. Each action builds a URL from the controller's prefix and
 * baseUrl, fetches a bearer token through GlobarVar.GetToken and sends it in the Authorization
 * header. GET actions put caller-supplied values into the path through EscapePathSegment and add a
 * "Flag" to the parsed reply: true on success, false when the backend answers with an error. POST
 * actions serialize an anonymous object whose created_by_id comes from the signed-in user and
 * return the backend's JSON unchanged. Any other exception becomes a reply with Message "Internal
 * Error" and Flag false.
 */
using Microsoft.AspNet.Identity;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RFID_TMS.Models;
using RFID_TMS.Models.Extensions;
using System;
using System.Data;
using System.Data.Entity;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using System.Web.Mvc;
using System.Web.Script.Serialization;

namespace RFID_TMS.Controllers
{
    public partial class ProcessController : Controller
    {
        /// <summary>
        /// Makes one caller-supplied value fit to stand as a single URL path segment: reserved
        /// characters are percent-encoded, and a value made only of dots is encoded in full so it
        /// cannot act as a "." or ".." dot segment.
        /// </summary>
        private static string EscapePathSegment(string value)
        {
            // Null becomes an empty string, so null and "" give the same segment. EscapeDataString
            // encodes "/" as %2F, so "a/b" stays one segment as "a%2Fb", but it leaves "." as it
            // is.
            var escaped = Uri.EscapeDataString(value ?? String.Empty);
            // Trimming dots leaves nothing only when the value is empty or all dots: ".." becomes
            // "%2E%2E", while "v1.2" keeps its dot because the trimmed text "v1.2" is not empty.
            // An empty value gives an empty segment.
            return escaped.Trim('.').Length == 0 ? escaped.Replace(".", "%2E") : escaped;
        }

        /// <summary>
        /// Registers a vehicle with an RFID at a location by POSTing to setRegisterVehicle. The
        /// result is the backend's JSON as parsed, on both success and HTTP error, so no Flag is
        /// added unless an internal error occurs.
        /// </summary>
        [HttpPost]
        [ValidateHeaderAntiForgeryToken]
        public JObject setProcessVehicleRegister(RegisterVehcile model)
        {
            // The creator is taken from the signed-in identity, not from the posted model, so the
            // client cannot set created_by_id.
            string user_id = User.Identity.GetIdUser();

            // This path has no caller-supplied segments, so nothing needs escaping here.
            var SetRegisterPost = prefix + baseUrl + "/api/Process/setRegisterVehicle";
            string stream = String.Empty;

            // register_id is always sent as the string "0" whatever the client posts. The other
            // fields are copied from the model as they are.
            var SetRegistrPostData = new
            {
                register_id = "0",
                vehicle_id = model.vehicle_id,
                date_created = model.date_created,
                rfid = model.rfid,
                location_id = model.location_id,
                created_by_id = user_id
            };

            var SetRegisterRequest = WebRequest.Create(SetRegisterPost);
            SetRegisterRequest.Method = "POST";
            // A token is fetched for every call rather than kept on the controller.
            var token = GlobarVar.GetToken();
            SetRegisterRequest.Headers.Add("Authorization", "Bearer " + token);

            // JavaScriptSerializer writes the anonymous type's property names exactly as declared,
            // so these snake_case names are the JSON keys the backend receives.
            var json = new JavaScriptSerializer().Serialize(SetRegistrPostData);
            Debug.WriteLine(json);

            // The body is encoded once and the same byte array sets the length and is written, so
            // both always agree.
            Byte[] postBytes = Encoding.UTF8.GetBytes(json);
            SetRegisterRequest.ContentType = "application/json;charset=utf-8";
            // ContentLength counts bytes, not characters: a description "é" is one character but
            // two UTF-8 bytes. It has to be set before GetRequestStream is called.
            SetRegisterRequest.ContentLength = postBytes.Length;

            try
            {
                // The whole body is written and the request stream closed before GetResponse; the
                // response cannot be read until the declared number of bytes has been sent.
                Stream requestStream = SetRegisterRequest.GetRequestStream();
                requestStream.Write(postBytes, 0, postBytes.Length);
                requestStream.Close();

                // For HTTP requests GetResponse throws a WebException on a non-success status, so
                // error replies reach the WebException branch below rather than this path.
                var SetRegisterReqResult = SetRegisterRequest.GetResponse();
                using (requestStream = SetRegisterReqResult.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(requestStream);
                    stream = reader.ReadToEnd();
                }

                // Closing the response frees its connection, so later calls to the same host are
                // not left waiting for it.
                SetRegisterReqResult.Close();

                // A success body that is not a JSON object throws here, and the general catch
                // below turns it into "Internal Error".
                JObject SetRegisterReqResultJson = JsonConvert.DeserializeObject<JObject>(stream);

                return SetRegisterReqResultJson;
            }
            catch (WebException we)
            {
                // Rest.ErrorStream supplies the body of the failed call, so the backend's own
                // error JSON reaches the client.
                using (Stream response = Rest.ErrorStream(we))
                {
                    using (var reader = new StreamReader(response))
                    {
                        stream = reader.ReadToEnd();
                        Debug.WriteLine(reader.ReadToEnd());
                    }
                }

                // The error body is returned as parsed with no Flag added. If this line throws,
                // the sibling catch below does not handle it and the exception leaves the action.
                JObject SetRegisterReqResultJson = JsonConvert.DeserializeObject<JObject>(stream);
                return SetRegisterReqResultJson;
            }
            catch (Exception e)
            {
                var message1 = "Internal Error";
                Debug.WriteLine(message1 + e.Message);
                // The only reply this action builds itself; Flag false lets the client tell it
                // from the backend's replies, which carry no Flag from this code.
                JObject SetRegisterReqResultJson = new JObject { { "Message", message1 }, { "Flag", false } };
                return SetRegisterReqResultJson;
            }
        }

        /// <summary>
        /// Lists tire inbound records for a date range and the current user. Unlike the POST
        /// actions, this GET has no ValidateHeaderAntiForgeryToken attribute.
        /// </summary>
        [HttpGet]
        public JObject getProcessInbound(string strDateStart, string strDateEnd)
        {
            var user_id = User.Identity.GetIdUser();
            // Both dates are escaped as path segments in the order start, end. The user id follows
            // as the last segment and is appended as it is.
            var completeUrl = prefix + baseUrl + "/api/Master/getTireInbound/" + EscapePathSegment(strDateStart) + "/" + EscapePathSegment(strDateEnd) + "/" + user_id;
            var req = WebRequest.Create(completeUrl);
            req.Method = "GET";
            var token = GlobarVar.GetToken();
            req.Headers.Add("Authorization", "Bearer " + token);

            string stream = String.Empty;
            try
            {

                // Same call order as the POST actions minus the body: send, read the whole reply
                // into a string, close, then parse.
                var res = req.GetResponse();
                using (Stream responseReader = res.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(responseReader);
                    stream = reader.ReadToEnd();
                }

                res.Close();

                JObject jsonResult = JsonConvert.DeserializeObject<JObject>(stream);
                // JObject.Add throws if the reply already has a "Flag" property or if parsing gave
                // null; either way the general catch returns "Internal Error" in place of the
                // data.
                jsonResult.Add("Flag", true);
                return jsonResult;
            }
            catch (WebException we)
            {
                // Reached on an error status from the backend; its body is read in full before the
                // stream is disposed.
                using (Stream response = Rest.ErrorStream(we))
                {
                    using (var reader = new StreamReader(response))
                    {
                        stream = reader.ReadToEnd();
                        Debug.WriteLine(reader.ReadToEnd());
                    }
                }

                JObject result = JsonConvert.DeserializeObject<JObject>(stream);
                // Unlike the POST actions, GET actions mark backend errors themselves by adding
                // Flag false to the backend's JSON.
                result.Add("Flag", false);
                return result;
            }
            catch (Exception e)
            {
                var message1 = "Internal Error";
                Debug.WriteLine("Error : " + e.Message);
                // Flag is added after the Message property, so this reply has the same two keys as
                // the POST actions' internal error reply.
                JObject jsonResult = new JObject(new JProperty("Message", message1));
                jsonResult.Add("Flag", false);
                return jsonResult;
            }

        }

        /// <summary>
        /// Fetches the detail of one inbound record. No user id goes into this path, unlike the
        /// list call.
        /// </summary>
        [HttpGet]
        public JObject getProcessInboundDetail(string inbound_id)
        {
            // inbound_id is the only caller-supplied segment; a value of "." or ".." is sent
            // encoded rather than as a path step.
            var completeUrl = prefix + baseUrl + "/api/Master/getTireInboundDetail/" + EscapePathSegment(inbound_id);
            var req = WebRequest.Create(completeUrl);
            req.Method = "GET";
            var token = GlobarVar.GetToken();
            req.Headers.Add("Authorization", "Bearer " + token);

            string stream = String.Empty;

            try
            {

                var res = req.GetResponse();
                using (Stream responseReader = res.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(responseReader);
                    stream = reader.ReadToEnd();
                }

                res.Close();

                JObject jsonResult = JsonConvert.DeserializeObject<JObject>(stream);
                // On success the backend's fields come back unchanged with Flag true added beside
                // them.
                jsonResult.Add("Flag", true);
                return jsonResult;
            }

            catch (WebException we)
            {
                using (Stream response = Rest.ErrorStream(we))
                {
                    using (var reader = new StreamReader(response))
                    {
                        stream = reader.ReadToEnd();
                        Debug.WriteLine(reader.ReadToEnd());
                    }
                }

                JObject result = JsonConvert.DeserializeObject<JObject>(stream);
                result.Add("Flag", false);
                return result;
            }
            catch (Exception e)
            {
                var message1 = "Internal Error";
                Debug.WriteLine("Error : " + e.Message);
                JObject jsonResult = new JObject(new JProperty("Message", message1));
                jsonResult.Add("Flag", false);
                return jsonResult;
            }

        }

        /// <summary>
        /// Records an inbound batch at a location by POSTing to setInbound; the reply follows the
        /// same rules as setProcessVehicleRegister.
        /// </summary>
        [HttpPost]
        [ValidateHeaderAntiForgeryToken]
        public JObject setProcessInbound(ProcessInbound model)
        {
            var user_id = User.Identity.GetIdUser();

            var url = prefix + baseUrl + "/api/Process/setInbound";
            string stream = String.Empty;

            // inbound_id is fixed to "0", and data is passed through without checks, so whatever
            // the model holds is serialized into the body.
            var processInboundData = new
            {
                inbound_id = "0",
                location_id = model.location_id,
                date_created = model.date_created,
                description = model.description,
                data = model.data,
                created_by_id = user_id
            };

            var request = WebRequest.Create(url);
            request.Method = "POST";
            var token = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + token);

            var serialize = new JavaScriptSerializer().Serialize(processInboundData);
            Debug.WriteLine(serialize);

            Byte[] postBytes = Encoding.UTF8.GetBytes(serialize);
            request.ContentType = "application/json;charset=utf-8";
            // The length is taken from the encoded bytes, so multibyte characters in description
            // or data are counted correctly.
            request.ContentLength = postBytes.Length;

            try
            {
                Stream requestStream = request.GetRequestStream();
                requestStream.Write(postBytes, 0, postBytes.Length);
                requestStream.Close();

                var result = request.GetResponse();
                using (requestStream = result.GetResponseStream())
                {
                    StreamReader sr = new StreamReader(requestStream);
                    stream = sr.ReadToEnd();
                }

                result.Close();

                // The backend's reply is passed to the client unchanged; success and backend
                // failure are told apart only by what the backend put in it.
                JObject response = JsonConvert.DeserializeObject<JObject>(stream);

                return response;
            }
            catch (WebException we)
            {
                using (Stream responseStream = Rest.ErrorStream(we))
                {
                    using (var reader = new StreamReader(responseStream))
                    {
                        stream = reader.ReadToEnd();
                        Debug.WriteLine(reader.ReadToEnd());
                    }
                }

                // Same as the success path, the parsed error body is returned with no Flag, so the
                // client must read the backend's own fields to see it failed.
                JObject response = JsonConvert.DeserializeObject<JObject>(stream);
                return response;
            }
            catch (Exception e)
            {
                var message1 = "Internal Error";
                Debug.WriteLine(message1 + e.Message);
                JObject response = new JObject { { "Message", message1 }, { "Flag", false } };
                return response;
            }
        }

        /// <summary>
        /// Lists tire outbound records for a date range and the current user, built the same way as
        /// getProcessInbound against getTireOutbound.
        /// </summary>
        [HttpGet]
        public JObject getProcessOutbound(string strDateStart, string strDateEnd)
        {
            var user_id = User.Identity.GetIdUser();
            // The path shape is start, end, user id, and the two dates are escaped in the same way
            // as for inbound.
            var completeUrl = prefix + baseUrl + "/api/Master/getTireOutbound/" + EscapePathSegment(strDateStart) + "/" + EscapePathSegment(strDateEnd) + "/" + user_id;
            var req = WebRequest.Create(completeUrl);
            req.Method = "GET";
            var token = GlobarVar.GetToken();
            req.Headers.Add("Authorization", "Bearer " + token);

            string stream = String.Empty;
            try
            {

                var res = req.GetResponse();
                using (Stream responseReader = res.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(responseReader);
                    stream = reader.ReadToEnd();
                }

                res.Close();

                JObject jsonResult = JsonConvert.DeserializeObject<JObject>(stream);
                // If the backend reply is empty, parsing gives null and this Add throws, so the
                // client sees "Internal Error" rather than an empty list.
                jsonResult.Add("Flag", true);
                return jsonResult;
            }
            catch (WebException we)
            {
                using (Stream response = Rest.ErrorStream(we))
                {
                    using (var reader = new StreamReader(response))
                    {
                        stream = reader.ReadToEnd();
                        Debug.WriteLine(reader.ReadToEnd());
                    }
                }

                JObject result = JsonConvert.DeserializeObject<JObject>(stream);
                result.Add("Flag", false);
                return result;
            }
            catch (Exception e)
            {
                var message = "Internal Error";
                Debug.WriteLine("Error : " + e.Message);
                JObject jsonResult = new JObject(new JProperty("Message", message));
                jsonResult.Add("Flag", false);
                return jsonResult;
            }

        }
        /// <summary>
        /// Same request and Flag handling as getProcessOutbound, against the getTireOutboundStore
        /// listing.
        /// </summary>
        [HttpGet]
        public JObject getProcessOutboundStore(string strDateStart, string strDateEnd)
        {
            var user_id = User.Identity.GetIdUser();
            // Only the endpoint name differs from the outbound list; the segment order and
            // escaping are the same.
            var completeUrl = prefix + baseUrl + "/api/Master/getTireOutboundStore/" + EscapePathSegment(strDateStart) + "/" + EscapePathSegment(strDateEnd) + "/" + user_id;
            var req = WebRequest.Create(completeUrl);
            req.Method = "GET";
            var token = GlobarVar.GetToken();
            req.Headers.Add("Authorization", "Bearer " + token);

            string stream = String.Empty;
            try
            {

                var res = req.GetResponse();
                using (Stream responseReader = res.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(responseReader);
                    stream = reader.ReadToEnd();
                }

                res.Close();

                JObject jsonResult = JsonConvert.DeserializeObject<JObject>(stream);
                jsonResult.Add("Flag", true);
                return jsonResult;
            }
            catch (WebException we)
            {
                using (Stream response = Rest.ErrorStream(we))
                {
                    using (var reader = new StreamReader(response))
                    {
                        stream = reader.ReadToEnd();
                        Debug.WriteLine(reader.ReadToEnd());
                    }
                }

                JObject result = JsonConvert.DeserializeObject<JObject>(stream);
                result.Add("Flag", false);
                return result;
            }
            catch (Exception e)
            {
                var message = "Internal Error";
                Debug.WriteLine("Error : " + e.Message);
                JObject jsonResult = new JObject(new JProperty("Message", message));
                jsonResult.Add("Flag", false);
                return jsonResult;
            }

        }

        /// <summary>
        /// Same request and Flag handling as getProcessOutbound, against the
        /// getTireOutboundConsignment listing.
        /// </summary>
        [HttpGet]
        public JObject getProcessOutboundConsignment(string strDateStart, string strDateEnd)
        {
            var user_id = User.Identity.GetIdUser();
            // Dates are escaped and the user id is appended unescaped, matching the other range
            // queries.
            var completeUrl = prefix + baseUrl + "/api/Master/getTireOutboundConsignment/" + EscapePathSegment(strDateStart) + "/" + EscapePathSegment(strDateEnd) + "/" + user_id;
            var req = WebRequest.Create(completeUrl);
            req.Method = "GET";
            var token = GlobarVar.GetToken();
            req.Headers.Add("Authorization", "Bearer " + token);

            string stream = String.Empty;
            try
            {

                var res = req.GetResponse();
                using (Stream responseReader = res.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(responseReader);
                    stream = reader.ReadToEnd();
                }

                res.Close();

                JObject jsonResult = JsonConvert.DeserializeObject<JObject>(stream);
                jsonResult.Add("Flag", true);
                return jsonResult;
            }
            catch (WebException we)
            {
                using (Stream response = Rest.ErrorStream(we))
                {
                    using (var reader = new StreamReader(response))
                    {
                        stream = reader.ReadToEnd();
                        Debug.WriteLine(reader.ReadToEnd());
                    }
                }

                JObject result = JsonConvert.DeserializeObject<JObject>(stream);
                result.Add("Flag", false);
                return result;
            }
            catch (Exception e)
            {
                var message = "Internal Error";
                Debug.WriteLine("Error : " + e.Message);
                JObject jsonResult = new JObject(new JProperty("Message", message));
                jsonResult.Add("Flag", false);
                return jsonResult;
            }

        }

        /// <summary>
        /// Fetches the service and maintenance data with no parameters and no user id in the path,
        /// then adds Flag like the other GET actions.
        /// </summary>
        [HttpGet]
        public JObject getProcessService()
        {
            // With no caller input, every call to this action requests the same URL.
            var completeUrl = prefix + baseUrl + "/api/Master/getServiceAndMaintenance";
            var req = WebRequest.Create(completeUrl);
            req.Method = "GET";
            var token = GlobarVar.GetToken();
            req.Headers.Add("Authorization", "Bearer " + token);

            string stream = String.Empty;

            try
            {

                var res = req.GetResponse();
                using (Stream responseReader = res.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(responseReader);
                    stream = reader.ReadToEnd();
                }

                res.Close();

                JObject jsonResult = JsonConvert.DeserializeObject<JObject>(stream);
                // Flag true is added only after parsing succeeds, so a non-JSON success body ends
                // up in the general catch with Flag false.
                jsonResult.Add("Flag", true);
                return jsonResult;
            }
            catch (WebException we)
            {
                using (Stream response = Rest.ErrorStream(we))
                {
                    using (var reader = new StreamReader(response))
                    {
                        stream = reader.ReadToEnd();
                        Debug.WriteLine(reader.ReadToEnd());
                    }
                }

                JObject result = JsonConvert.DeserializeObject<JObject>(stream);
                result.Add("Flag", false);
                return result;
            }
            catch (Exception e)
            {
                var message1 = "Internal Error";
                Debug.WriteLine("Error : " + e.Message);
                JObject jsonResult = new JObject(new JProperty("Message", message1));
                jsonResult.Add("Flag", false);
                return jsonResult;
            }
        }

        /// <summary>
        /// Fetches one outbound record's detail; the outbound counterpart of
        /// getProcessInboundDetail.
        /// </summary>
        [HttpGet]
        public JObject getProcessOutboundDetail(string outbound_id)
        {
            // outbound_id is escaped, so an id holding "/" or "?" stays inside this one segment.
            var completeUrl = prefix + baseUrl + "/api/Master/getTireOutboundDetail/" + EscapePathSegment(outbound_id);
            var req = WebRequest.Create(completeUrl);
            req.Method = "GET";
            var token = GlobarVar.GetToken();
            req.Headers.Add("Authorization", "Bearer " + token);

            string stream = String.Empty;

            try
            {

                var res = req.GetResponse();
                using (Stream responseReader = res.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(responseReader);
                    stream = reader.ReadToEnd();
                }

                res.Close();

                JObject jsonResult = JsonConvert.DeserializeObject<JObject>(stream);
                jsonResult.Add("Flag", true);
                return jsonResult;
            }
            catch (WebException we)
            {
                using (Stream response = Rest.ErrorStream(we))
                {
                    using (var reader = new StreamReader(response))
                    {
                        stream = reader.ReadToEnd();
                        Debug.WriteLine(reader.ReadToEnd());
                    }
                }

                JObject result = JsonConvert.DeserializeObject<JObject>(stream);
                result.Add("Flag", false);
                return result;
            }
            catch (Exception e)
            {
                var message1 = "Internal Error";
                Debug.WriteLine("Error : " + e.Message);
                JObject jsonResult = new JObject(new JProperty("Message", message1));
                jsonResult.Add("Flag", false);
                return jsonResult;
            }
        }

        /// <summary>
        /// Records an outbound batch at a location by POSTing to setOutbound; the reply follows the
        /// same rules as setProcessInbound.
        /// </summary>
        [HttpPost]
        [ValidateHeaderAntiForgeryToken]
        public JObject setProcessOutbound(ProcessOutbound model)
        {
            var user_id = User.Identity.GetIdUser();

            var url = prefix + baseUrl + "/api/Process/setOutbound";
            string stream = String.Empty;

            // outbound_id is fixed to "0"; the fields match the inbound body apart from that id's
            // name.
            var processOutboundData = new
            {
                outbound_id = "0",
                location_id = model.location_id,
                date_created = model.date_created,
                description = model.description,
                data = model.data,
                created_by_id = user_id
            };

            var request = WebRequest.Create(url);
            request.Method = "POST";
            var token = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + token);

            var serialize = new JavaScriptSerializer().Serialize(processOutboundData);
            Debug.WriteLine(serialize);

            Byte[] postBytes = Encoding.UTF8.GetBytes(serialize);
            request.ContentType = "application/json;charset=utf-8";
            request.ContentLength = postBytes.Length;

            try
            {
                Stream requestStream = request.GetRequestStream();
                requestStream.Write(postBytes, 0, postBytes.Length);
                requestStream.Close();

                var result = request.GetResponse();
                using (requestStream = result.GetResponseStream())
                {
                    StreamReader sr = new StreamReader(requestStream);
                    stream = sr.ReadToEnd();
                    // The raw reply is written to the debug output before parsing, so it can be
                    // seen even when parsing fails.
                    Debug.WriteLine(stream);
                }
                // This writes the response object itself, not its body.
                Debug.WriteLine(result);
                result.Close();

                JObject response = JsonConvert.DeserializeObject<JObject>(stream);

                return response;
            }
            catch (WebException we)
            {
                using (Stream responseStream = Rest.ErrorStream(we))
                {
                    using (var reader = new StreamReader(responseStream))
                    {
                        stream = reader.ReadToEnd();
                        Debug.WriteLine(reader.ReadToEnd());
                    }
                }

                JObject response = JsonConvert.DeserializeObject<JObject>(stream);
                return response;
            }
            catch (Exception e)
            {
                var message1 = "Internal Error";
                Debug.WriteLine(message1 + e.Message);
                JObject response = new JObject { { "Message", message1 }, { "Flag", false } };
                return response;
            }

        }

        /// <summary>
        /// Records one tire as scrapped, with damage area and reason, by POSTing to setTireScrap.
        /// </summary>
        [HttpPost]
        [ValidateHeaderAntiForgeryToken]
        public JObject setProcessScrap(ProcessScrap model)
        {
            var user_id = User.Identity.GetIdUser();

            var url = prefix + baseUrl + "/api/Process/setTireScrap";
            string stream = String.Empty;

            // Unlike the batch calls this body names a single tire_id and has no data list;
            // scrap_id is fixed to "0".
            var processOutboundData = new
            {
                scrap_id = "0",
                date_created = model.date_created,
                tire_id = model.tire_id,
                area_damage_id = model.area_damage_id,
                description = model.description,
                reason_id = model.reason_id,
                created_by_id = user_id
            };

            var request = WebRequest.Create(url);
            request.Method = "POST";
            var token = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + token);

            var serialize = new JavaScriptSerializer().Serialize(processOutboundData);
            Debug.WriteLine(serialize);

            Byte[] postBytes = Encoding.UTF8.GetBytes(serialize);
            request.ContentType = "application/json;charset=utf-8";
            request.ContentLength = postBytes.Length;

            try
            {
                // The body is written in full before the reply is requested, as in the other POST
                // actions.
                Stream requestStream = request.GetRequestStream();
                requestStream.Write(postBytes, 0, postBytes.Length);
                requestStream.Close();

                var result = request.GetResponse();
                using (requestStream = result.GetResponseStream())
                {
                    StreamReader sr = new StreamReader(requestStream);
                    stream = sr.ReadToEnd();
                }

                result.Close();

                JObject response = JsonConvert.DeserializeObject<JObject>(stream);

                return response;
            }
            catch (WebException we)
            {
                using (Stream responseStream = Rest.ErrorStream(we))
                {
                    using (var reader = new StreamReader(responseStream))
                    {
                        stream = reader.ReadToEnd();
                        Debug.WriteLine(reader.ReadToEnd());
                    }
                }

                JObject response = JsonConvert.DeserializeObject<JObject>(stream);
                return response;
            }
            catch (Exception e)
            {
                var message1 = "Internal Error";
                Debug.WriteLine(message1 + e.Message);
                JObject response = new JObject { { "Message", message1 }, { "Flag", false } };
                return response;
            }

        }

        /// <summary>
        /// Records a disposal batch at a location by POSTing to setTireDisposal, with the same
        /// reply rules as the other POST actions.
        /// </summary>
        [HttpPost]
        [ValidateHeaderAntiForgeryToken]
        public JObject setProcessDisposal(ProcessDisposal model)
        {
            var user_id = User.Identity.GetIdUser();

            var url = prefix + baseUrl + "/api/Process/setTireDisposal";
            string stream = String.Empty;

            // disposal_id is fixed to "0"; data goes through as the model holds it, like the
            // inbound and outbound batches.
            var disposalData = new
            {
                disposal_id = "0",
                date_created = model.date_created,
                description = model.description,
                location_id = model.location_id,
                data = model.data,
                created_by_id = user_id
            };

            var request = WebRequest.Create(url);
            request.Method = "POST";
            var token = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + token);

            var serialize = new JavaScriptSerializer().Serialize(disposalData);
            Debug.WriteLine(serialize);

            Byte[] postBytes = Encoding.UTF8.GetBytes(serialize);
            request.ContentType = "application/json;charset=utf-8";
            request.ContentLength = postBytes.Length;

            try
            {
                Stream requestStream = request.GetRequestStream();
                requestStream.Write(postBytes, 0, postBytes.Length);
                requestStream.Close();

                var result = request.GetResponse();
                using (requestStream = result.GetResponseStream())
                {
                    StreamReader sr = new StreamReader(requestStream);
                    stream = sr.ReadToEnd();
                }

                result.Close();

                // A success body that is not a JSON object ends in the general catch and comes
                // back as "Internal Error".
                JObject response = JsonConvert.DeserializeObject<JObject>(stream);

                return response;
            }
            catch (WebException we)
            {
                using (Stream responseStream = Rest.ErrorStream(we))
                {
                    using (var reader = new StreamReader(responseStream))
                    {
                        stream = reader.ReadToEnd();
                        Debug.WriteLine(reader.ReadToEnd());
                    }
                }

                JObject response = JsonConvert.DeserializeObject<JObject>(stream);
                return response;
            }
            catch (Exception e)
            {
                var message1 = "Internal Error";
                Debug.WriteLine(message1 + e.Message);
                JObject response = new JObject { { "Message", message1 }, { "Flag", false } };
                return response;
            }

        }

        /// <summary>
        /// Records a service or maintenance job on a vehicle axle, which may include a new tire, by
        /// POSTing to setServiceMaintenance.
        /// </summary>
        [HttpPost]
        [ValidateHeaderAntiForgeryToken]
        public JObject setProcessMaintenance(modelSetMaintenance model)
        {
            var user_id = User.Identity.GetIdUser();

            var url = prefix + baseUrl + "/api/Process/setServiceMaintenance";
            string stream = String.Empty;

            // Unlike the other POST bodies, no id is forced to "0": inspect_setup_id is taken from
            // the model. Every other field except created_by_id is copied from the model
            // unchanged.
            var setMaintenanceData = new
            {
                inspect_setup_id = model.inspect_setup_id,
                area_damage_id = model.area_damage_id,
                date_created = model.date_created,
                reason_id = model.reason_id,
                data_observation = model.data_observation,
                vehicle_id = model.vehicle_id,
                axis_id = model.axis_id,
                location_id = model.location_id,
                tire_id = model.tire_id,
                notes = model.notes,
                new_tire_id = model.new_tire_id,
                km = model.km,
                time_start = model.time_start,
                time_end = model.time_end,
                created_by_id = user_id
            };

            var request = WebRequest.Create(url);
            request.Method = "POST";
            var token = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + token);

            // Fields that are null in the model are still written as JSON null, so the backend
            // receives every key in this object.
            var serialize = new JavaScriptSerializer().Serialize(setMaintenanceData);
            Debug.WriteLine(serialize);

            Byte[] postBytes = Encoding.UTF8.GetBytes(serialize);
            request.ContentType = "application/json;charset=utf-8";
            request.ContentLength = postBytes.Length;

            try
            {
                Stream requestStream = request.GetRequestStream();
                requestStream.Write(postBytes, 0, postBytes.Length);
                requestStream.Close();

                var result = request.GetResponse();
                using (requestStream = result.GetResponseStream())
                {
                    StreamReader sr = new StreamReader(requestStream);
                    stream = sr.ReadToEnd();
                }

                result.Close();

                // The parsed reply is returned without a Flag, as in the other POST actions.
                JObject response = JsonConvert.DeserializeObject<JObject>(stream);

                return response;
            }
            catch (WebException we)
            {
                using (Stream responseStream = Rest.ErrorStream(we))
                {
                    using (var reader = new StreamReader(responseStream))
                    {
                        stream = reader.ReadToEnd();
                        Debug.WriteLine(reader.ReadToEnd());
                    }
                }

                // A backend error is returned as its parsed body; a body that cannot be parsed
                // throws out of the action rather than being turned into "Internal Error".
                JObject response = JsonConvert.DeserializeObject<JObject>(stream);
                return response;
            }
            catch (Exception e)
            {
                var message1 = "Internal Error";
                Debug.WriteLine(message1 + e.Message);
                // The exception message goes only to the debug output; the client gets the fixed
                // text "Internal Error" and Flag false.
                JObject response = new JObject { { "Message", message1 }, { "Flag", false } };
                return response;
            }

        }
    }
}
