/*
 * Relays supplier, fleet, vehicle, tire, axis and trailer requests from this MVC controller to a
 * separate HTTP API and hands that API's JSON back as the action result. Each action builds its
 * URL by joining the prefix and baseUrl fields with a fixed API path, asks GlobarVar.GetToken for
 * a token on every call, and sends it as a bearer header through WebRequest. The seven POST
 * actions serialize an anonymous object that carries the signed-in user's id as user_id. They
 * return the server's JSON untouched on success or on an HTTP error, and build their own object
 * only when some other exception occurs. The six GET actions pass their arguments as escaped path
 * segments and stamp a Flag of true or false onto whatever comes back, so callers must read the
 * two kinds of result differently.
 */
using Dapper;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RFID_TMS.Models;
using RFID_TMS.Models.Extensions;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Web;
using System.Web.Mvc;
using System.Web.Script.Serialization;


namespace RFID_TMS.Controllers
{
    public partial class MasterController : Controller
    {
        /// <summary>
        /// Posts the supplier id and the current user id to deleteSupplier, for example the body
        /// {"supplier_id":"S1","user_id":"U7"}, and returns the server's reply as is. A Flag key
        /// appears only if the server sends one or a non-HTTP exception produces the local Internal
        /// Error object. As with every POST action here, the header anti-forgery attribute is
        /// applied, while none of the GET actions carry it.
        /// </summary>
        [ValidateHeaderAntiForgeryToken]
        [System.Web.Mvc.HttpPost]
        public JObject DelSupplier(string supplier_id)
        {
            // The user id comes from the signed-in identity through GetIdUser rather than from the
            // posted form, so the value sent follows the login and not anything the client
            // submits.
            string _user_id = User.Identity.GetIdUser();
            // The URL is plain concatenation and the API path begins with a slash, so prefix +
            // baseUrl must not end with one, or the request goes to a path with a double slash.
            string url = prefix + baseUrl + "/api/Master/deleteSupplier";
            string content = string.Empty;
            // The anonymous type's member names become the JSON keys, so renaming the parameter or
            // the user_id member changes the contract with the API.
            var dtoArg = new { supplier_id, user_id = _user_id };

            WebRequest request = WebRequest.Create(url);
            request.Method = "POST";
            var token = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + token);
            // JavaScriptSerializer writes the anonymous object as compact JSON. Debug.WriteLine
            // calls are compiled only into builds that define DEBUG, so this logged body does not
            // appear in release builds.
            var json_data = new JavaScriptSerializer().Serialize(dtoArg);
            System.Diagnostics.Debug.WriteLine(json_data);
            byte[] reqBytes = System.Text.Encoding.UTF8.GetBytes(json_data);
            request.ContentType = "application/json;charset=utf-8";
            // ContentLength counts the UTF-8 bytes, not the characters: an id of "Jé" adds three
            // bytes, not two. The length must be set before GetRequestStream is called, and it
            // must match the bytes written below.
            request.ContentLength = reqBytes.Length;

            // The body is sent inside the try block, so a failure while connecting or writing the
            // body reaches the handlers below.
            try
            {
                // Closing the request stream completes the fixed-length body. GetResponse is
                // called only after that, which is the order WebRequest needs for a POST that
                // carries a body.
                Stream newStream = request.GetRequestStream();
                newStream.Write(reqBytes, 0, reqBytes.Length);
                newStream.Close();


                // For HTTP requests GetResponse throws a WebException on error statuses such as
                // 404 or 500, so the code after it only runs for success replies.
                WebResponse response = request.GetResponse();
                using (Stream stream = response.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(stream);
                    content = reader.ReadToEnd();

                }
                response.Close();
                // The reply must be a JSON object. A JSON array or malformed text makes
                // DeserializeObject throw, and that is turned into the Internal Error result
                // below. An empty body yields null, which is returned as it is.
                JObject json = JsonConvert.DeserializeObject<JObject>(content);
                return json;
            }
            catch (WebException ex)
            {
                // A WebException raised for an error status still carries the server's reply. Its
                // body becomes the action's result, so the server's own message reaches the
                // browser, while the HTTP status code is dropped and this action completes
                // normally.
                using (Stream stream = Rest.ErrorStream(ex)) using (var reader = new StreamReader(stream))
                {
                    // error message from the server
                    content = reader.ReadToEnd();
                    System.Diagnostics.Debug.WriteLine(reader.ReadToEnd());
                }
                // An exception thrown here is not caught by the catch (Exception) below, because
                // sibling handlers only cover the try block, so it leaves the action.
                JObject json = JsonConvert.DeserializeObject<JObject>(content);
                return json;
            }
            catch (Exception ex)
            {
                // Any other failure, such as a connection problem that is not a WebException or
                // unparseable success JSON, gives a fixed message with Flag false. The exception
                // text goes only to debug output.
                string messages = "Internal Error";
                System.Diagnostics.Debug.WriteLine(messages + ex.Message);
                JObject json = new JObject { { "Message", messages }, { "Flag", false } };
                return json;
            }
        }

        /// <summary>
        /// Fetches the vehicles of one fleet by placing fleet_id in the URL path. It adds Flag true
        /// when the server answers with a success status and Flag false when it answers with an
        /// error status.
        /// </summary>
        [System.Web.Mvc.HttpGet]
        public JObject getVehicleOnFleet(string fleet_id)
        {
            // EscapeDataString keeps the id as a single path segment: "F 01/A" becomes
            // "F%2001%2FA", so the slash cannot open a new segment. A null id becomes an empty
            // string, and the URL then ends in a bare slash.
            string url = prefix + baseUrl + "/api/Master/getVehicleDetailByFleet/" + Uri.EscapeDataString(fleet_id ?? string.Empty);
            WebRequest request = WebRequest.Create(url);
            request.Method = "GET";
            var token = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + token);


            string content = string.Empty;

            try
            {
                // A GET carries no body, so there is no ContentLength or request stream, and
                // GetResponse both sends the request and waits for the reply.
                WebResponse response = request.GetResponse();
                using (Stream stream = response.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(stream);
                    content = reader.ReadToEnd();

                }
                response.Close();
                JObject json = JsonConvert.DeserializeObject<JObject>(content);
                // JObject.Add throws if the key already exists, so a server reply that already
                // contains Flag, or an empty body that deserialized to null, ends in the Internal
                // Error result instead of the server's data.
                json.Add("Flag", true);
                return json;
            }
            catch (WebException ex)
            {
                // The error body is read the same way as in the POST actions, but it is marked
                // with Flag false so callers can tell the outcome apart without the lost status
                // code.
                using (Stream stream = Rest.ErrorStream(ex)) using (var reader = new StreamReader(stream))
                {
                    // error message from the server
                    content = reader.ReadToEnd();
                    System.Diagnostics.Debug.WriteLine(reader.ReadToEnd());
                }
                JObject json = JsonConvert.DeserializeObject<JObject>(content);
                // If the error body already holds a Flag key or deserializes to null, this Add
                // throws inside the catch block and the exception leaves the action.
                json.Add("Flag", false);
                return json;
            }
            catch (Exception ex)
            {
                string messages = "Internal Error";
                System.Diagnostics.Debug.WriteLine("Error : " + ex.Message);
                // The locally built failure has the same Message and Flag keys as the POST
                // actions' fallback object, but here Flag is added in a second step, after the
                // object is created.
                JObject json = new JObject { { "Message", messages } };
                json.Add("Flag", false);
                return json;
            }
        }

        /// <summary>
        /// Creates or updates a fleet through setFleet. Only fleet_id, fleet_name,
        /// location_type_id, description and data from the bound MasterFleet are forwarded, plus
        /// the user id. Other members of the model, such as data_old, are not sent.
        /// </summary>
        [ValidateHeaderAntiForgeryToken]
        [System.Web.Mvc.HttpPost]
        public JObject setMasterFleet(MasterFleet model)
        {
            string _user_id = User.Identity.GetIdUser();
            string url = prefix + baseUrl + "/api/Master/setFleet";
            string content = string.Empty;
            // Member-access projections keep the member name as the key, so model.fleet_id
            // serializes as "fleet_id", matching the keys the other fleet actions send.
            var dtoArg = new { model.fleet_id, model.fleet_name, model.location_type_id, model.description, model.data, user_id = _user_id };

            WebRequest request = WebRequest.Create(url);
            request.Method = "POST";
            var token = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + token);
            var json_data = new JavaScriptSerializer().Serialize(dtoArg);
            System.Diagnostics.Debug.WriteLine(json_data);
            byte[] reqBytes = System.Text.Encoding.UTF8.GetBytes(json_data);
            request.ContentType = "application/json;charset=utf-8";
            request.ContentLength = reqBytes.Length;

            try
            {
                // Writing the body inside the try block means a refused connection surfaces as a
                // WebException. Rest.ErrorStream then receives an exception that may carry no
                // server reply.
                Stream newStream = request.GetRequestStream();
                newStream.Write(reqBytes, 0, reqBytes.Length);
                newStream.Close();


                WebResponse response = request.GetResponse();
                using (Stream stream = response.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(stream);
                    content = reader.ReadToEnd();

                }
                response.Close();
                JObject json = JsonConvert.DeserializeObject<JObject>(content);
                return json;
            }
            catch (WebException ex)
            {
                using (Stream stream = Rest.ErrorStream(ex)) using (var reader = new StreamReader(stream))
                {
                    // error message from the server
                    content = reader.ReadToEnd();
                    System.Diagnostics.Debug.WriteLine(reader.ReadToEnd());
                }
                JObject json = JsonConvert.DeserializeObject<JObject>(content);
                return json;
            }
            catch (Exception ex)
            {
                string messages = "Internal Error";
                System.Diagnostics.Debug.WriteLine(messages + ex.Message);
                JObject json = new JObject { { "Message", messages }, { "Flag", false } };
                return json;
            }
        }

        /// <summary>
        /// Sends the same six-key body as setMasterFleet, but to setFleetFromFds, and handles the
        /// reply, error body and local failure identically.
        /// </summary>
        [ValidateHeaderAntiForgeryToken]
        [System.Web.Mvc.HttpPost]
        public JObject setFleetFromFds(MasterFleet model)
        {
            string _user_id = User.Identity.GetIdUser();
            // Only this path distinguishes the action from setMasterFleet. Any change to the
            // shared body shape has to be made in both methods.
            string url = prefix + baseUrl + "/api/Master/setFleetFromFds";
            string content = string.Empty;
            var dtoArg = new { model.fleet_id, model.fleet_name, model.location_type_id, model.description, model.data, user_id = _user_id };

            WebRequest request = WebRequest.Create(url);
            request.Method = "POST";
            var token = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + token);
            var json_data = new JavaScriptSerializer().Serialize(dtoArg);
            System.Diagnostics.Debug.WriteLine(json_data);
            byte[] reqBytes = System.Text.Encoding.UTF8.GetBytes(json_data);
            request.ContentType = "application/json;charset=utf-8";
            request.ContentLength = reqBytes.Length;

            try
            {
                Stream newStream = request.GetRequestStream();
                newStream.Write(reqBytes, 0, reqBytes.Length);
                newStream.Close();


                WebResponse response = request.GetResponse();
                using (Stream stream = response.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(stream);
                    content = reader.ReadToEnd();

                }
                response.Close();
                JObject json = JsonConvert.DeserializeObject<JObject>(content);
                return json;
            }
            catch (WebException ex)
            {
                using (Stream stream = Rest.ErrorStream(ex)) using (var reader = new StreamReader(stream))
                {
                    // error message from the server
                    content = reader.ReadToEnd();
                    System.Diagnostics.Debug.WriteLine(reader.ReadToEnd());
                }
                JObject json = JsonConvert.DeserializeObject<JObject>(content);
                return json;
            }
            catch (Exception ex)
            {
                string messages = "Internal Error";
                System.Diagnostics.Debug.WriteLine(messages + ex.Message);
                JObject json = new JObject { { "Message", messages }, { "Flag", false } };
                return json;
            }
        }

        /// <summary>
        /// Records a vehicle change on a fleet through the Process API rather than the Master API.
        /// It adds fixed readings, a fixed remark and a timestamp to the fleet fields, and sends
        /// both the old and the new data.
        /// </summary>
        [ValidateHeaderAntiForgeryToken]
        [System.Web.Mvc.HttpPost]
        public JObject setVehicleChangeFromFds(MasterFleet model)
        {
            string _user_id = User.Identity.GetIdUser();
            string url = prefix + baseUrl + "/api/Process/setVehicleChangeFromFds";
            string content = string.Empty;

            // The timestamp uses the web server's local clock in 24-hour form with no time zone
            // offset, so 2:05:09 in the afternoon becomes "14:05:09" after the date part.
            string date_created = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            

            // km, hm and odometer are always 0, and the remark is always the same text. model.data
            // is sent twice, as data and as data_new, with the same value, while data_old comes
            // from the bound model.
            var dtoArg = new { model.fleet_id, model.fleet_name, model.location_type_id,
                model.description, model.data, km = 0, hm = 0, odometer = 0, remark = "Change vehicle from FDS", date_created, user_id = _user_id, model.data_old, data_new = model.data };

            // This debug copy is produced by Json.NET with indentation, while the body actually
            // sent comes from JavaScriptSerializer below, so the logged text may differ in layout
            // and escaping from the bytes on the wire.
            System.Diagnostics.Debug.WriteLine("isinyaadalah " + JsonConvert.SerializeObject(dtoArg,Formatting.Indented));

            WebRequest request = WebRequest.Create(url);
            request.Method = "POST";
            var token = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + token);
            // This serializer produces the real request body, and its UTF-8 byte count sets
            // ContentLength.
            var json_data = new JavaScriptSerializer().Serialize(dtoArg);
            System.Diagnostics.Debug.WriteLine(json_data);
            byte[] reqBytes = System.Text.Encoding.UTF8.GetBytes(json_data);
            request.ContentType = "application/json;charset=utf-8";
            request.ContentLength = reqBytes.Length;

            try
            {
                Stream newStream = request.GetRequestStream();
                newStream.Write(reqBytes, 0, reqBytes.Length);
                newStream.Close();


                WebResponse response = request.GetResponse();
                using (Stream stream = response.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(stream);
                    content = reader.ReadToEnd();

                }
                response.Close();
                JObject json = JsonConvert.DeserializeObject<JObject>(content);
                return json;
            }
            catch (WebException ex)
            {
                using (Stream stream = Rest.ErrorStream(ex)) using (var reader = new StreamReader(stream))
                {
                    // error message from the server
                    content = reader.ReadToEnd();
                    System.Diagnostics.Debug.WriteLine(reader.ReadToEnd());
                }
                JObject json = JsonConvert.DeserializeObject<JObject>(content);
                return json;
            }
            catch (Exception ex)
            {
                string messages = "Internal Error";
                System.Diagnostics.Debug.WriteLine(messages + ex.Message);
                JObject json = new JObject { { "Message", messages }, { "Flag", false } };
                return json;
            }
        }


        /// <summary>
        /// Looks up vehicles matching a search term that travels as one escaped path segment. For
        /// example "B 12" is sent as "B%2012", and a null term becomes an empty final segment.
        /// </summary>
        [System.Web.Mvc.HttpGet]
        public JObject getMasterLookUpVehicle(string request_term)
        {
            string url = prefix + baseUrl + "/api/Master/getLookupVehicle/" + Uri.EscapeDataString(request_term ?? string.Empty);
            WebRequest request = WebRequest.Create(url);
            request.Method = "GET";
            var token = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + token);


            string content = string.Empty;

            try
            {
                WebResponse response = request.GetResponse();
                using (Stream stream = response.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(stream);
                    content = reader.ReadToEnd();

                }
                response.Close();
                JObject json = JsonConvert.DeserializeObject<JObject>(content);
                // Flag true is added only after the success body parses into an object without a
                // Flag key. Otherwise the general handler replaces the reply.
                json.Add("Flag", true);
                return json;
            }
            catch (WebException ex)
            {
                using (Stream stream = Rest.ErrorStream(ex)) using (var reader = new StreamReader(stream))
                {
                    // error message from the server
                    content = reader.ReadToEnd();
                    System.Diagnostics.Debug.WriteLine(reader.ReadToEnd());
                }
                JObject json = JsonConvert.DeserializeObject<JObject>(content);
                json.Add("Flag", false);
                return json;
            }
            catch (Exception ex)
            {
                string messages = "Internal Error";
                System.Diagnostics.Debug.WriteLine("Error : " + ex.Message);
                JObject json = new JObject { { "Message", messages } };
                json.Add("Flag", false);
                return json;
            }

        }

        /// <summary>
        /// Reads a fleet's data from getFleetFds using the escaped fleet_id segment, with the same
        /// Flag stamping and failure handling as the other GET actions.
        /// </summary>
        [System.Web.Mvc.HttpGet]
        public JObject getFleetFds(string fleet_id)
        {
            string url = prefix + baseUrl + "/api/Master/getFleetFds/" + Uri.EscapeDataString(fleet_id ?? string.Empty);
            WebRequest request = WebRequest.Create(url);
            request.Method = "GET";
            var token = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + token);


            string content = string.Empty;

            try
            {
                WebResponse response = request.GetResponse();
                using (Stream stream = response.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(stream);
                    content = reader.ReadToEnd();

                }
                response.Close();
                JObject json = JsonConvert.DeserializeObject<JObject>(content);
                json.Add("Flag", true);
                return json;
            }
            catch (WebException ex)
            {
                using (Stream stream = Rest.ErrorStream(ex)) using (var reader = new StreamReader(stream))
                {
                    // error message from the server
                    content = reader.ReadToEnd();
                    System.Diagnostics.Debug.WriteLine(reader.ReadToEnd());
                }
                JObject json = JsonConvert.DeserializeObject<JObject>(content);
                json.Add("Flag", false);
                return json;
            }
            catch (Exception ex)
            {
                string messages = "Internal Error";
                System.Diagnostics.Debug.WriteLine("Error : " + ex.Message);
                JObject json = new JObject { { "Message", messages } };
                json.Add("Flag", false);
                return json;
            }

        }

        /// <summary>
        /// Fetches the tires on one axis of one vehicle. Both ids become escaped path segments,
        /// vehicle first, then axis.
        /// </summary>
        [System.Web.Mvc.HttpGet]
        public JObject getMasterTireByAxisVhc(string vehicle_id, string axis_id)
        {
            // Each id is escaped on its own, and a null becomes an empty segment. Vehicle "V1"
            // with a null axis yields ".../getTireByAxisVhc/V1/", so the server receives only one
            // usable id.
            string url = prefix + baseUrl + "/api/Master/getTireByAxisVhc/" + Uri.EscapeDataString(vehicle_id ?? string.Empty) + "/" + Uri.EscapeDataString(axis_id ?? string.Empty);
            WebRequest request = WebRequest.Create(url);
            request.Method = "GET";
            var token = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + token);


            string content = string.Empty;

            try
            {
                WebResponse response = request.GetResponse();
                using (Stream stream = response.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(stream);
                    content = reader.ReadToEnd();

                }
                response.Close();
                JObject json = JsonConvert.DeserializeObject<JObject>(content);
                json.Add("Flag", true);
                return json;
            }
            catch (WebException ex)
            {
                using (Stream stream = Rest.ErrorStream(ex)) using (var reader = new StreamReader(stream))
                {
                    // error message from the server
                    content = reader.ReadToEnd();
                    System.Diagnostics.Debug.WriteLine(reader.ReadToEnd());
                }
                JObject json = JsonConvert.DeserializeObject<JObject>(content);
                json.Add("Flag", false);
                return json;
            }
            catch (Exception ex)
            {
                string messages = "Internal Error";
                System.Diagnostics.Debug.WriteLine("Error : " + ex.Message);
                JObject json = new JObject { { "Message", messages } };
                json.Add("Flag", false);
                return json;
            }

        }

        /// <summary>
        /// Lists available trailers. This is the only GET action here with no arguments, so its URL
        /// is fixed apart from the prefix and baseUrl fields.
        /// </summary>
        [System.Web.Mvc.HttpGet]
        public JObject getMasterAvailableTrailer()
        {
            string url = prefix + baseUrl + "/api/Master/getAvailableTrailer";
            WebRequest request = WebRequest.Create(url);
            request.Method = "GET";
            var token = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + token);


            string content = string.Empty;

            try
            {
                WebResponse response = request.GetResponse();
                using (Stream stream = response.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(stream);
                    content = reader.ReadToEnd();

                }
                response.Close();
                JObject json = JsonConvert.DeserializeObject<JObject>(content);
                json.Add("Flag", true);
                return json;
            }
            catch (WebException ex)
            {
                using (Stream stream = Rest.ErrorStream(ex)) using (var reader = new StreamReader(stream))
                {
                    // error message from the server
                    content = reader.ReadToEnd();
                    System.Diagnostics.Debug.WriteLine(reader.ReadToEnd());
                }
                JObject json = JsonConvert.DeserializeObject<JObject>(content);
                json.Add("Flag", false);
                return json;
            }
            catch (Exception ex)
            {
                string messages = "Internal Error";
                System.Diagnostics.Debug.WriteLine("Error : " + ex.Message);
                JObject json = new JObject { { "Message", messages } };
                json.Add("Flag", false);
                return json;
            }

        }

        /// <summary>
        /// Deletes a fleet by sending fleet_id and the user id twice: as escaped path segments and
        /// again as a JSON body. The reply handling matches the other POST actions.
        /// </summary>
        [ValidateHeaderAntiForgeryToken]
        [System.Web.Mvc.HttpPost]
        public JObject DelFleet(string fleet_id)
        {
            string _user_id = User.Identity.GetIdUser();
            // The path copies are escaped while the body copies are sent raw. A null fleet id or
            // user id gives an empty segment in the path and a JSON null in the body.
            string url = prefix + baseUrl + "/api/Master/deleteFleet/" + Uri.EscapeDataString(fleet_id ?? string.Empty) + "/" + Uri.EscapeDataString(_user_id ?? string.Empty);
            string content = string.Empty;
            var dtoArg = new { fleet_id, user_id = _user_id };

            WebRequest request = WebRequest.Create(url);
            request.Method = "POST";
            var token = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + token);
            var json_data = new JavaScriptSerializer().Serialize(dtoArg);
            System.Diagnostics.Debug.WriteLine(json_data);
            byte[] reqBytes = System.Text.Encoding.UTF8.GetBytes(json_data);
            request.ContentType = "application/json;charset=utf-8";
            request.ContentLength = reqBytes.Length;

            try
            {
                Stream newStream = request.GetRequestStream();
                newStream.Write(reqBytes, 0, reqBytes.Length);
                newStream.Close();


                WebResponse response = request.GetResponse();
                using (Stream stream = response.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(stream);
                    content = reader.ReadToEnd();

                }
                response.Close();
                JObject json = JsonConvert.DeserializeObject<JObject>(content);
                return json;
            }
            catch (WebException ex)
            {
                using (Stream stream = Rest.ErrorStream(ex)) using (var reader = new StreamReader(stream))
                {
                    // error message from the server
                    content = reader.ReadToEnd();
                    System.Diagnostics.Debug.WriteLine(reader.ReadToEnd());
                }
                JObject json = JsonConvert.DeserializeObject<JObject>(content);
                return json;
            }
            catch (Exception ex)
            {
                string messages = "Internal Error";
                System.Diagnostics.Debug.WriteLine(messages + ex.Message);
                JObject json = new JObject { { "Message", messages }, { "Flag", false } };
                return json;
            }
        }

        /// <summary>
        /// Removes one vehicle from a fleet. fleet_id, vehicle_id and the user id go into three
        /// path segments in that order, and are also sent in the JSON body.
        /// </summary>
        [ValidateHeaderAntiForgeryToken]
        [System.Web.Mvc.HttpPost]
        public JObject DelVehicleOnFleet(string fleet_id, string vehicle_id)
        {
            string _user_id = User.Identity.GetIdUser();
            string url = prefix + baseUrl + "/api/Master/deleteFleetListVehicle/" + Uri.EscapeDataString(fleet_id ?? string.Empty) + "/" + Uri.EscapeDataString(vehicle_id ?? string.Empty) + "/" + Uri.EscapeDataString(_user_id ?? string.Empty);
            string content = string.Empty;
            var dtoArg = new { fleet_id, vehicle_id, user_id = _user_id };

            WebRequest request = WebRequest.Create(url);
            request.Method = "POST";
            var token = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + token);
            var json_data = new JavaScriptSerializer().Serialize(dtoArg);
            System.Diagnostics.Debug.WriteLine(json_data);
            byte[] reqBytes = System.Text.Encoding.UTF8.GetBytes(json_data);
            request.ContentType = "application/json;charset=utf-8";
            request.ContentLength = reqBytes.Length;

            try
            {
                Stream newStream = request.GetRequestStream();
                newStream.Write(reqBytes, 0, reqBytes.Length);
                newStream.Close();


                WebResponse response = request.GetResponse();
                using (Stream stream = response.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(stream);
                    content = reader.ReadToEnd();

                }
                response.Close();
                JObject json = JsonConvert.DeserializeObject<JObject>(content);
                // The parsed reply is also written to debug output, as Json.NET's indented text,
                // before it is returned. It is written only in DEBUG builds.
                System.Diagnostics.Debug.WriteLine(json);
                return json;
            }
            catch (WebException ex)
            {
                using (Stream stream = Rest.ErrorStream(ex)) using (var reader = new StreamReader(stream))
                {
                    // error message from the server
                    content = reader.ReadToEnd();
                    System.Diagnostics.Debug.WriteLine(reader.ReadToEnd());
                }
                JObject json = JsonConvert.DeserializeObject<JObject>(content);
                return json;
            }
            catch (Exception ex)
            {
                string messages = "Internal Error";
                System.Diagnostics.Debug.WriteLine(messages + ex.Message);
                JObject json = new JObject { { "Message", messages }, { "Flag", false } };
                return json;
            }
        }

        /// <summary>
        /// Fetches the details of one axis from getListAxis using the escaped axis_id. Flag true or
        /// false is stamped exactly as in the other GET actions.
        /// </summary>
        [System.Web.Mvc.HttpGet]
        public JObject getMasterDetailAxis(string axis_id)
        {
            string url = prefix + baseUrl + "/api/Master/getListAxis/" + Uri.EscapeDataString(axis_id ?? string.Empty);
            WebRequest request = WebRequest.Create(url);
            request.Method = "GET";
            var token = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + token);


            string content = string.Empty;

            try
            {
                WebResponse response = request.GetResponse();
                using (Stream stream = response.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(stream);
                    content = reader.ReadToEnd();

                }
                response.Close();
                JObject json = JsonConvert.DeserializeObject<JObject>(content);
                json.Add("Flag", true);
                return json;
            }
            catch (WebException ex)
            {
                using (Stream stream = Rest.ErrorStream(ex)) using (var reader = new StreamReader(stream))
                {
                    // error message from the server
                    content = reader.ReadToEnd();
                    System.Diagnostics.Debug.WriteLine(reader.ReadToEnd());
                }
                JObject json = JsonConvert.DeserializeObject<JObject>(content);
                json.Add("Flag", false);
                return json;
            }
            catch (Exception ex)
            {
                string messages = "Internal Error";
                System.Diagnostics.Debug.WriteLine("Error : " + ex.Message);
                JObject json = new JObject { { "Message", messages } };
                json.Add("Flag", false);
                return json;
            }

        }

        /// <summary>
        /// Saves an axis definition through setAxis. Only axis_type, number_of_tire and axis_no
        /// from the bound MasterAxis are forwarded, together with the user id.
        /// </summary>
        [ValidateHeaderAntiForgeryToken]
        [System.Web.Mvc.HttpPost]
        public JObject setMasterAxis(MasterAxis model)
        {
            string _user_id = User.Identity.GetIdUser();
            string url = prefix + baseUrl + "/api/Master/setAxis";
            string content = string.Empty;
            // No axis id is included in this body, so what this request does to an existing axis
            // depends entirely on what the API does with axis_no and axis_type.
            var dtoArg = new { model.axis_type, model.number_of_tire, model.axis_no, user_id = _user_id };

            WebRequest request = WebRequest.Create(url);
            request.Method = "POST";
            var token = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + token);
            var json_data = new JavaScriptSerializer().Serialize(dtoArg);
            System.Diagnostics.Debug.WriteLine(json_data);
            byte[] reqBytes = System.Text.Encoding.UTF8.GetBytes(json_data);
            request.ContentType = "application/json;charset=utf-8";
            request.ContentLength = reqBytes.Length;

            try
            {
                Stream newStream = request.GetRequestStream();
                newStream.Write(reqBytes, 0, reqBytes.Length);
                newStream.Close();

                // The body is complete once the stream is closed above. Only then is the response
                // requested, and error statuses jump to the WebException handler.
                WebResponse response = request.GetResponse();
                using (Stream stream = response.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(stream);
                    content = reader.ReadToEnd();

                }
                response.Close();
                JObject json = JsonConvert.DeserializeObject<JObject>(content);
                return json;
            }
            catch (WebException ex)
            {
                using (Stream stream = Rest.ErrorStream(ex)) using (var reader = new StreamReader(stream))
                {
                    // error message from the server
                    content = reader.ReadToEnd();
                    System.Diagnostics.Debug.WriteLine(reader.ReadToEnd());
                }
                JObject json = JsonConvert.DeserializeObject<JObject>(content);
                return json;
            }
            catch (Exception ex)
            {
                string messages = "Internal Error";
                System.Diagnostics.Debug.WriteLine(messages + ex.Message);
                JObject json = new JObject { { "Message", messages }, { "Flag", false } };
                return json;
            }
        }
    }
}
