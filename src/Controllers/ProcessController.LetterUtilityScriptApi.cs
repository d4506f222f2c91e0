/*
 * Forwards browser requests about loose and found tyre letters, tyre stock moves, fleet odometer
 * readings, letter reports and a script runner to a backend HTTP API, and hands the backend's JSON
 * back as a JObject. Each action builds its URL as prefix + baseurl + a fixed API path and adds a
 * bearer token from GlobarVar.GetToken. POST actions serialize an anonymous object to UTF-8 JSON;
 * most of them stamp it with the signed-in user's id and return the backend body unchanged. GET
 * report actions add a Flag property to the body. Every POST action here carries
 * ValidateHeaderAntiForgeryTokenAttribute, which checks the anti-forgery cookie against a request
 * header before the action runs.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RFID_TMS.Dal;
using RFID_TMS.Models;
using RFID_TMS.Models.Extensions;
using System;
using System.Configuration;
using System.Security.Claims;
using System.Web.Mvc;

namespace RFID_TMS.Controllers
{
    public partial class ProcessController : Controller
    {
        /// <summary>
        /// These two settings are joined with no separator, in the order prefix then baseurl, ahead
        /// of every API path. Each API path starts with "/", so baseurl should not end with one or
        /// the URL gets a double slash.
        /// </summary>
        private string baseUrl = ConfigurationManager.AppSettings["baseurl"];
        private string prefix = ConfigurationManager.AppSettings["prefix"];
        private string pathDir = ConfigurationManager.AppSettings["pathdir"];
        private MTSContext db = new MTSContext();
        private int sessionTime = 60;
        /// <summary>
        /// Posts a loose-tyre letter to setLetterLooseTire. On success, and on an HTTP error
        /// status, it returns the backend's JSON as-is. Only a failure outside WebException
        /// produces the local Message/Flag=false object.
        /// </summary>
        [HttpPost]
        [ValidateHeaderAntiForgeryToken()]
        public JObject setProcessLoose(modelLoose model)
        {
            // The creator id comes from the authenticated identity through the GetIdUser extension
            // rather than from the posted model. It is sent as user_created.
            string user_id = User.Identity.GetIdUser();
            var url = prefix + baseUrl + "/api/Process/setLetterLooseTire";
            string result = String.Empty;
            var item = new
            {
                letter_no = model.letter_no,
                letter_date = model.letter_date,
                shift_groud_merch = model.shift_groud_merch,
                location_id = model.location_id,
                vehicle_id = model.vehicle_id,
                mechanic = model.mechanic,
                description = model.description,
                photo = model.photo,
                date_created = model.date_created,
                user_created = user_id,
                data = model.data
            };

            System.Net.WebRequest req = System.Net.WebRequest.Create(url);
            req.Method = "POST";
            // JavaScriptSerializer keeps the anonymous object's property names exactly, so these
            // snake_case names are the field names the backend receives. If any date field is a
            // DateTime, it is written in the serializer's \/Date(milliseconds)\/ form rather than
            // ISO text.
            var jsonString = (new System.Web.Script.Serialization.JavaScriptSerializer()).Serialize(item);


            // A token is fetched on every call and sent as a Bearer Authorization header. Nothing
            // is cached in this controller.
            var token = GlobarVar.GetToken();
            req.Headers.Add("Authorization", "Bearer " + token);

            // Debug.WriteLine is compiled only into DEBUG builds, so release builds log nothing
            // here.
            System.Diagnostics.Debug.WriteLine(jsonString);


            // ContentLength must be the UTF-8 byte count, not the string length. For example, a
            // description containing "é" counts as 1 char but 2 bytes, and using the char count
            // would cut the body short.
            var buffer = System.Text.Encoding.UTF8.GetBytes(jsonString);
            req.ContentType = "application/json;charset=utf-8";
            req.ContentLength = buffer.Length;
            // All headers and ContentLength are set before GetRequestStream, because a WebRequest
            // rejects header changes once its request stream has been opened.
            try
            {
                var reqStream = req.GetRequestStream();
                reqStream.Write(buffer, 0, buffer.Length);
                reqStream.Close();


                // For HTTP requests, GetResponse throws WebException on a non-success status, so
                // error bodies are read in the catch below rather than here.
                var resp = req.GetResponse();

                using (var responseStream = resp.GetResponseStream())
                {
                    var reader = new System.IO.StreamReader(responseStream);
                    result = reader.ReadToEnd();
                }
                resp.Close();

                // A body that is not a JSON object makes DeserializeObject throw, and that lands
                // in the general Exception catch, which returns "Internal Error".
                JObject json = JsonConvert.DeserializeObject<JObject>(result);
                return json;
            }
            catch (System.Net.WebException ex)
            {

                // The body read from Rest.ErrorStream(ex) is parsed and returned exactly like a
                // success body. The client therefore gets the backend's own error JSON, and this
                // action adds no Flag to it.
                using (System.IO.Stream stream = Rest.ErrorStream(ex))
                using (System.IO.StreamReader reader = new System.IO.StreamReader(stream))
                {
                    result = reader.ReadToEnd();
                    System.Diagnostics.Debug.WriteLine(reader.ReadToEnd());
                }

                JObject json = JsonConvert.DeserializeObject<JObject>(result);
                return json;
            }
            catch (Exception ex)
            {
                // The exception text goes only to debug output. The client sees a fixed message
                // under the key "Message" with Flag set to false.
                string data = "Internal Error";
                System.Diagnostics.Debug.WriteLine(data + ex.Message);


                JObject json = new JObject { { "Message", data }, { "Flag", false } };
                return json;
            }
        }
        /// <summary>
        /// Same request flow as setProcessLoose but posts to setLetterFoundTire. In place of
        /// vehicle_id and mechanic it sends finder and qty_found; user_created again comes from the
        /// signed-in identity.
        /// </summary>
        [HttpPost]
        [ValidateHeaderAntiForgeryToken()]
        public JObject setProcessFound(modelFound model)
        {
            string user_id = User.Identity.GetIdUser();
            var url = prefix + baseUrl + "/api/Process/setLetterFoundTire";
            string result = String.Empty;
            var item = new
            {
                letter_no = model.letter_no,
                letter_date = model.letter_date,
                shift_groud_merch = model.shift_groud_merch,
                location_id = model.location_id,
                finder = model.finder,
                qty_found = model.qty_found,
                description = model.description,
                photo = model.photo,
                date_created = model.date_created,
                user_created = user_id,
                data = model.data

            };

            System.Net.WebRequest req = System.Net.WebRequest.Create(url);
            req.Method = "POST";
            var jsonString = (new System.Web.Script.Serialization.JavaScriptSerializer()).Serialize(item);


            // The token is requested per call here as well, so a token refresh inside GlobarVar
            // takes effect on the next request.
            var token = GlobarVar.GetToken();
            req.Headers.Add("Authorization", "Bearer " + token);

            System.Diagnostics.Debug.WriteLine(jsonString);


            var buffer = System.Text.Encoding.UTF8.GetBytes(jsonString);
            req.ContentType = "application/json;charset=utf-8";
            req.ContentLength = buffer.Length;
            try
            {
                var reqStream = req.GetRequestStream();
                reqStream.Write(buffer, 0, buffer.Length);
                reqStream.Close();


                var resp = req.GetResponse();

                using (var responseStream = resp.GetResponseStream())
                {
                    var reader = new System.IO.StreamReader(responseStream);
                    result = reader.ReadToEnd();
                }
                resp.Close();

                // The success body is returned without adding a Flag, unlike the GET report
                // actions below.
                JObject json = JsonConvert.DeserializeObject<JObject>(result);
                return json;
            }
            catch (System.Net.WebException ex)
            {

                // An HTTP error status is handled as in setProcessLoose: the parsed error body is
                // returned unchanged.
                using (System.IO.Stream stream = Rest.ErrorStream(ex))
                using (System.IO.StreamReader reader = new System.IO.StreamReader(stream))
                {
                    result = reader.ReadToEnd();
                    System.Diagnostics.Debug.WriteLine(reader.ReadToEnd());
                }

                JObject json = JsonConvert.DeserializeObject<JObject>(result);
                return json;
            }
            catch (Exception ex)
            {
                string data = "Internal Error";
                System.Diagnostics.Debug.WriteLine(data + ex.Message);


                // Same fallback shape as the other POST actions: a "Message" key and Flag=false.
                JObject json = new JObject { { "Message", data }, { "Flag", false } };
                return json;
            }
        }
        /// <summary>
        /// Fetches the loose-letter report for a date range. The start and end strings each go
        /// through EscapePathSegment and become two path segments. Flag=true is added on success
        /// and Flag=false on an HTTP error status.
        /// </summary>
        [HttpGet]
        public JObject getLetterLoose(string strDateStart, string strDateEnd)
        {
            // The dates are passed as text exactly as the caller supplied them. No parsing or
            // range check happens here, so their format is whatever the backend accepts.
            var url = prefix + baseUrl + "/api/Report/getRptLetterLoose/" + EscapePathSegment(strDateStart) + "/" + EscapePathSegment(strDateEnd);
            System.Net.WebRequest req = System.Net.WebRequest.Create(url);
            req.Method = "GET";
            var token = GlobarVar.GetToken();
            req.Headers.Add("Authorization", "Bearer " + token);
            string result = string.Empty;


            try
            {
                // There is no request body for a GET, so the request goes straight to GetResponse
                // with only the Authorization header set.
                var resp = req.GetResponse();


                using (var responseStream = resp.GetResponseStream())
                {
                    var reader = new System.IO.StreamReader(responseStream);
                    result = reader.ReadToEnd();
                }
                resp.Close();

                JObject json = JsonConvert.DeserializeObject<JObject>(result);
                // JObject.Add throws if the backend body already has a "Flag" property. Because
                // this call is inside the try, that sends control to the general catch, and the
                // client receives the Internal Error object instead of the report.
                json.Add("Flag", true);
                return json;
            }
            catch (System.Net.WebException ex)
            {
                using (System.IO.Stream stream = Rest.ErrorStream(ex))
                using (System.IO.StreamReader reader = new System.IO.StreamReader(stream))
                {
                    result = reader.ReadToEnd();
                    System.Diagnostics.Debug.WriteLine(reader.ReadToEnd());
                }
                // The error body is flagged false so callers can test Flag the same way for
                // success and HTTP failure.
                JObject json = JsonConvert.DeserializeObject<JObject>(result);
                json.Add("Flag", false);
                return json;
            }
            catch (Exception ex)
            {
                // GET actions report the fallback message under "Msg", while the POST actions use
                // "Message". Callers that read the text must use the key that matches the action
                // type.
                string data = "Internal Error";
                System.Diagnostics.Debug.WriteLine("Error : "+ex.Message);
                JObject  json = new JObject();
                json.Add("Msg", data);
                json.Add("Flag", false);
                return json;
            }
        }
        /// <summary>
        /// Fetches the detail of one loose letter. The letter number passes through
        /// EscapePathSegment and becomes the final path segment of getRptLetterLooseDetail.
        /// </summary>
        [HttpGet]
        public JObject getLetterLooseDetail(string letter_lose_no)
        {
            var url = prefix + baseUrl + "/api/Report/getRptLetterLooseDetail/" + EscapePathSegment(letter_lose_no);
            System.Net.WebRequest req = System.Net.WebRequest.Create(url);
            req.Method = "GET";
            var token = GlobarVar.GetToken();
            req.Headers.Add("Authorization", "Bearer " + token);
            string result = string.Empty;


            try
            {
                var resp = req.GetResponse();


                using (var responseStream = resp.GetResponseStream())
                {
                    var reader = new System.IO.StreamReader(responseStream);
                    result = reader.ReadToEnd();
                }
                resp.Close();

                // A successful body is returned with Flag=true added, following the same rules as
                // getLetterLoose.
                JObject json = JsonConvert.DeserializeObject<JObject>(result);
                json.Add("Flag", true);
                return json;
            }
            catch (System.Net.WebException ex)
            {
                using (System.IO.Stream stream = Rest.ErrorStream(ex))
                using (System.IO.StreamReader reader = new System.IO.StreamReader(stream))
                {
                    result = reader.ReadToEnd();
                    System.Diagnostics.Debug.WriteLine(reader.ReadToEnd());
                }
                // On an HTTP error status, the backend's error JSON is returned with Flag=false
                // added.
                JObject json = JsonConvert.DeserializeObject<JObject>(result);
                json.Add("Flag", false);
                return json;
            }
            catch (Exception ex)
            {
                string data = "Internal Error";
                System.Diagnostics.Debug.WriteLine("Error : "+ex.Message);
                JObject  json = new JObject();
                json.Add("Msg", data);
                json.Add("Flag", false);
                return json;
            }
        }
        /// <summary>
        /// Found-letter counterpart of getLetterLoose. It calls getRptLetterFound with the two
        /// escaped date strings and applies the same Flag rules.
        /// </summary>
        [HttpGet]
        public JObject getLetterFound(string strDateStart, string strDateEnd)
        {
            var url = prefix + baseUrl + "/api/Report/getRptLetterFound/" + EscapePathSegment(strDateStart) + "/"+ EscapePathSegment(strDateEnd);
            System.Net.WebRequest req = System.Net.WebRequest.Create(url);
            req.Method = "GET";
            var token = GlobarVar.GetToken();
            req.Headers.Add("Authorization", "Bearer " + token);
            string result = string.Empty;


            try
            {
                var resp = req.GetResponse();


                using (var responseStream = resp.GetResponseStream())
                {
                    var reader = new System.IO.StreamReader(responseStream);
                    result = reader.ReadToEnd();
                }
                resp.Close();

                // Flag=true marks a successful report. A backend body that already contains Flag
                // ends up as the Internal Error object, as in getLetterLoose.
                JObject json = JsonConvert.DeserializeObject<JObject>(result);
                json.Add("Flag", true);
                return json;
            }
            catch (System.Net.WebException ex)
            {
                using (System.IO.Stream stream = Rest.ErrorStream(ex))
                using (System.IO.StreamReader reader = new System.IO.StreamReader(stream))
                {
                    result = reader.ReadToEnd();
                    System.Diagnostics.Debug.WriteLine(reader.ReadToEnd());
                }
                JObject json = JsonConvert.DeserializeObject<JObject>(result);
                json.Add("Flag", false);
                return json;
            }
            catch (Exception ex)
            {
                string data = "Internal Error";
                System.Diagnostics.Debug.WriteLine("Error : "+ex.Message);
                JObject  json = new JObject();
                json.Add("Msg", data);
                json.Add("Flag", false);
                return json;
            }
        }
        /// <summary>
        /// Found-letter counterpart of getLetterLooseDetail. It uses the escaped letter number as
        /// the last path segment of getRptLetterFoundDetail.
        /// </summary>
        [HttpGet]
        public JObject getLetterFoundDetail(string letter_found_no)
        {
            var url = prefix + baseUrl + "/api/Report/getRptLetterFoundDetail/" + EscapePathSegment(letter_found_no);
            System.Net.WebRequest req = System.Net.WebRequest.Create(url);
            req.Method = "GET";
            var token = GlobarVar.GetToken();
            req.Headers.Add("Authorization", "Bearer " + token);
            string result = string.Empty;


            try
            {
                var resp = req.GetResponse();


                using (var responseStream = resp.GetResponseStream())
                {
                    var reader = new System.IO.StreamReader(responseStream);
                    result = reader.ReadToEnd();
                }
                resp.Close();

                // The parsed detail body gets Flag=true before it is returned.
                JObject json = JsonConvert.DeserializeObject<JObject>(result);
                json.Add("Flag", true);
                return json;
            }
            catch (System.Net.WebException ex)
            {
                using (System.IO.Stream stream = Rest.ErrorStream(ex))
                using (System.IO.StreamReader reader = new System.IO.StreamReader(stream))
                {
                    result = reader.ReadToEnd();
                    System.Diagnostics.Debug.WriteLine(reader.ReadToEnd());
                }
                JObject json = JsonConvert.DeserializeObject<JObject>(result);
                json.Add("Flag", false);
                return json;
            }
            catch (Exception ex)
            {
                // This fallback uses "Msg" and Flag=false, the same as the other GET actions.
                string data = "Internal Error";
                System.Diagnostics.Debug.WriteLine("Error : "+ex.Message);
                JObject  json = new JObject();
                json.Add("Msg", data);
                json.Add("Flag", false);
                return json;
            }
        }


        /// <summary>
        /// Posts a stock placement of tyres at one location to setUtilityTireStokInLocation. The
        /// payload carries only the date, the location, the data collection and the user. Here the
        /// user id goes under the key user_id, not user_created.
        /// </summary>
        [HttpPost]
        [ValidateHeaderAntiForgeryToken()]
        public JObject setProcessTyreLocation(ProcessTyreStockLocation model)
        {
            string user_id = User.Identity.GetIdUser();
            var url = prefix + baseUrl + "/api/Process/setUtilityTireStokInLocation";
            string result = String.Empty;
            var item = new
            {
                date_created = model.date_created,
                location_id = model.location_id,
                data = model.data,
                user_id = user_id
            };

            System.Net.WebRequest req = System.Net.WebRequest.Create(url);
            req.Method = "POST";
            // The model's data member is serialized in whatever nested shape its type has; this
            // action does not reshape it.
            var jsonString = (new System.Web.Script.Serialization.JavaScriptSerializer()).Serialize(item);


            var token = GlobarVar.GetToken();
            req.Headers.Add("Authorization", "Bearer " + token);

            System.Diagnostics.Debug.WriteLine(jsonString);


            var buffer = System.Text.Encoding.UTF8.GetBytes(jsonString);
            req.ContentType = "application/json;charset=utf-8";
            req.ContentLength = buffer.Length;
            try
            {
                var reqStream = req.GetRequestStream();
                reqStream.Write(buffer, 0, buffer.Length);
                reqStream.Close();


                var resp = req.GetResponse();

                using (var responseStream = resp.GetResponseStream())
                {
                    var reader = new System.IO.StreamReader(responseStream);
                    result = reader.ReadToEnd();
                }
                resp.Close();

                // The backend JSON is returned without an added Flag, as in every POST action.
                JObject json = JsonConvert.DeserializeObject<JObject>(result);
                return json;
            }
            catch (System.Net.WebException ex)
            {

                using (System.IO.Stream stream = Rest.ErrorStream(ex))
                using (System.IO.StreamReader reader = new System.IO.StreamReader(stream))
                {
                    result = reader.ReadToEnd();
                    System.Diagnostics.Debug.WriteLine(reader.ReadToEnd());
                }

                JObject json = JsonConvert.DeserializeObject<JObject>(result);
                return json;
            }
            catch (Exception ex)
            {
                string data = "Internal Error";
                System.Diagnostics.Debug.WriteLine(data + ex.Message);


                JObject json = new JObject { { "Message", data }, { "Flag", false } };
                return json;
            }
        }
        /// <summary>
        /// Posts tyre stock assigned to a fleet to setUtilityTireStokInUnitPerFleet. Along with the
        /// fleet identity and location type, it sends km and hm readings and a description; the
        /// user id is taken from the identity.
        /// </summary>
        [HttpPost]
        [ValidateHeaderAntiForgeryToken()]
        public JObject setUtilityTireForFleet(ProcessUtilityTireUnit model)
        {
            string user_id = User.Identity.GetIdUser();
            var url = prefix + baseUrl + "/api/Process/setUtilityTireStokInUnitPerFleet";
            string result = String.Empty;
            var item = new
            {
                fleet_id = model.fleet_id,
                fleet_name = model.fleet_name,
                location_type_id = model.location_type_id,
                date_created = model.date_created,
                km = model.km,
                hm = model.hm,
                description = model.description,
                data = model.data,
                user_id = user_id
            };

            System.Net.WebRequest req = System.Net.WebRequest.Create(url);
            req.Method = "POST";
            var jsonString = (new System.Web.Script.Serialization.JavaScriptSerializer()).Serialize(item);


            var token = GlobarVar.GetToken();
            req.Headers.Add("Authorization", "Bearer " + token);

            System.Diagnostics.Debug.WriteLine(jsonString);


            // The body length is again computed from the UTF-8 bytes, so non-ASCII text in
            // fleet_name or description is counted correctly.
            var buffer = System.Text.Encoding.UTF8.GetBytes(jsonString);
            req.ContentType = "application/json;charset=utf-8";
            req.ContentLength = buffer.Length;
            try
            {
                var reqStream = req.GetRequestStream();
                reqStream.Write(buffer, 0, buffer.Length);
                reqStream.Close();


                var resp = req.GetResponse();

                using (var responseStream = resp.GetResponseStream())
                {
                    var reader = new System.IO.StreamReader(responseStream);
                    result = reader.ReadToEnd();
                }
                resp.Close();

                JObject json = JsonConvert.DeserializeObject<JObject>(result);
                return json;
            }
            catch (System.Net.WebException ex)
            {

                // On an HTTP error status, the backend's error JSON is returned as-is.
                using (System.IO.Stream stream = Rest.ErrorStream(ex))
                using (System.IO.StreamReader reader = new System.IO.StreamReader(stream))
                {
                    result = reader.ReadToEnd();
                    System.Diagnostics.Debug.WriteLine(reader.ReadToEnd());
                }

                JObject json = JsonConvert.DeserializeObject<JObject>(result);
                return json;
            }
            catch (Exception ex)
            {
                string data = "Internal Error";
                System.Diagnostics.Debug.WriteLine(data + ex.Message);


                JObject json = new JObject { { "Message", data }, { "Flag", false } };
                return json;
            }
        }
        /// <summary>
        /// Posts tyre stock assigned to a single vehicle to setUtilityTireStokInUnitPerVehicle. The
        /// payload carries vehicle identity, type, axis_type, rfid and brand_vhc_id alongside data
        /// and the signed-in user id.
        /// </summary>
        [HttpPost]
        [ValidateHeaderAntiForgeryToken()]
        public JObject setUtilityTireForVehicle(ProcessUtilityForVehicle model)
        {
            string user_id = User.Identity.GetIdUser();
            var url = prefix + baseUrl + "/api/Process/setUtilityTireStokInUnitPerVehicle";
            string result = String.Empty;
            var item = new
            {
                vehicle_id = model.vehicle_id,
                vehicle_name = model.vehicle_name,
                vehicle_type_id = model.vehicle_type_id,
                date_created = model.date_created,
                axis_type = model.axis_type,
                rfid = model.rfid,
                brand_vhc_id = model.brand_vhc_id,
                data = model.data,
                user_id = user_id
            };

            System.Net.WebRequest req = System.Net.WebRequest.Create(url);
            req.Method = "POST";
            var jsonString = (new System.Web.Script.Serialization.JavaScriptSerializer()).Serialize(item);


            var token = GlobarVar.GetToken();
            req.Headers.Add("Authorization", "Bearer " + token);

            System.Diagnostics.Debug.WriteLine(jsonString);


            var buffer = System.Text.Encoding.UTF8.GetBytes(jsonString);
            req.ContentType = "application/json;charset=utf-8";
            req.ContentLength = buffer.Length;
            try
            {
                var reqStream = req.GetRequestStream();
                reqStream.Write(buffer, 0, buffer.Length);
                reqStream.Close();


                var resp = req.GetResponse();

                using (var responseStream = resp.GetResponseStream())
                {
                    var reader = new System.IO.StreamReader(responseStream);
                    result = reader.ReadToEnd();
                }
                resp.Close();

                // As with the other POST actions, the caller must read the backend's own fields to
                // tell success from failure, because no Flag is added here.
                JObject json = JsonConvert.DeserializeObject<JObject>(result);
                return json;
            }
            catch (System.Net.WebException ex)
            {

                using (System.IO.Stream stream = Rest.ErrorStream(ex))
                using (System.IO.StreamReader reader = new System.IO.StreamReader(stream))
                {
                    result = reader.ReadToEnd();
                    System.Diagnostics.Debug.WriteLine(reader.ReadToEnd());
                }

                JObject json = JsonConvert.DeserializeObject<JObject>(result);
                return json;
            }
            catch (Exception ex)
            {
                string data = "Internal Error";
                System.Diagnostics.Debug.WriteLine(data + ex.Message);


                JObject json = new JObject { { "Message", data }, { "Flag", false } };
                return json;
            }
        }
        /// <summary>
        /// Posts a fleet's km/hm reading to setFleetKmHm, stamped with the signed-in user id.
        /// </summary>
        [HttpPost]
        [ValidateHeaderAntiForgeryToken()]
        public JObject setFleetOdometer(ProcessFleetOdmeter model)
        {
            string user_id = User.Identity.GetIdUser();
            var url = prefix + baseUrl + "/api/Process/setFleetKmHm";
            string result = String.Empty;
            // brand_id is the same literal on every call, whatever the model holds. Only fleet_id,
            // date_created, km, hm and user_id vary between requests.
            var item = new
            {
                fleet_id = model.fleet_id,
                date_created = model.date_created,
                brand_id = "A00S001",
                km = model.km,
                hm = model.hm,
                user_id = user_id
            };

            System.Net.WebRequest req = System.Net.WebRequest.Create(url);
            req.Method = "POST";
            var jsonString = (new System.Web.Script.Serialization.JavaScriptSerializer()).Serialize(item);


            var token = GlobarVar.GetToken();
            req.Headers.Add("Authorization", "Bearer " + token);

            System.Diagnostics.Debug.WriteLine(jsonString);


            var buffer = System.Text.Encoding.UTF8.GetBytes(jsonString);
            req.ContentType = "application/json;charset=utf-8";
            req.ContentLength = buffer.Length;
            try
            {
                var reqStream = req.GetRequestStream();
                reqStream.Write(buffer, 0, buffer.Length);
                reqStream.Close();


                var resp = req.GetResponse();

                using (var responseStream = resp.GetResponseStream())
                {
                    var reader = new System.IO.StreamReader(responseStream);
                    result = reader.ReadToEnd();
                }
                resp.Close();

                // The response is passed through untouched, so its shape is defined entirely by
                // setFleetKmHm.
                JObject json = JsonConvert.DeserializeObject<JObject>(result);
                return json;
            }
            catch (System.Net.WebException ex)
            {

                using (System.IO.Stream stream = Rest.ErrorStream(ex))
                using (System.IO.StreamReader reader = new System.IO.StreamReader(stream))
                {
                    result = reader.ReadToEnd();
                    System.Diagnostics.Debug.WriteLine(reader.ReadToEnd());
                }

                JObject json = JsonConvert.DeserializeObject<JObject>(result);
                return json;
            }
            catch (Exception ex)
            {
                string data = "Internal Error";
                System.Diagnostics.Debug.WriteLine(data + ex.Message);


                JObject json = new JObject { { "Message", data }, { "Flag", false } };
                return json;
            }
        }


        /// <summary>
        /// Walks every ModelState entry and overwrites outStr with the first error of each entry
        /// that has one, so the result is the first message of the last invalid entry. For example,
        /// entry A with errors "x","y" followed by entry B with "z" gives "z". A valid or empty
        /// ModelState gives "".
        /// </summary>
        private string GetErrorsStr()
        {
            string outStr = "";
            foreach (System.Web.Mvc.ModelState modelState in ModelState.Values)
                if (modelState.Errors.Count > 0)
                {
                    outStr = modelState.Errors[0].ErrorMessage;



                }
            return outStr;
        }






        /// <summary>
        /// An authorization filter that checks the anti-forgery token from a request header instead
        /// of the form field the standard MVC attribute reads, which suits JSON posts sent by
        /// script. Authorization filters run before action parameters are bound, so a failed check
        /// stops the request before the model is built. The filter applies to a class or a method,
        /// at most once, and is inherited.
        /// </summary>
        [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
        public sealed class ValidateHeaderAntiForgeryTokenAttribute : System.Web.Mvc.FilterAttribute, System.Web.Mvc.IAuthorizationFilter
        {
            public void OnAuthorization(System.Web.Mvc.AuthorizationContext filterContext)
            {
                if (filterContext == null)
                {
                    throw new ArgumentNullException("filterContext");
                }

                var httpContext = filterContext.HttpContext;
                // The cookie name comes from AntiForgeryConfig, so a custom cookie name configured
                // there is honoured. A missing cookie passes null to Validate rather than failing
                // here.
                var cookie = httpContext.Request.Cookies[System.Web.Helpers.AntiForgeryConfig.CookieName];
                // AntiForgery.Validate throws HttpAntiForgeryException when the cookie token or
                // the __RequestVerificationToken header is missing or the two do not match. That
                // exception, not a Result assignment, is what blocks the action.
                System.Web.Helpers.AntiForgery.Validate(cookie != null ? cookie.Value : null, httpContext.Request.Headers["__RequestVerificationToken"]);
            }
        }
        /// <summary>
        /// Posts model.param under the key "param" to the backend's execScriptSql endpoint and
        /// returns its JSON. Unlike the other POST actions, it attaches no user id. It shares the
        /// same anti-forgery header check, bearer token and error handling.
        /// </summary>
        [HttpPost]
        [ValidateHeaderAntiForgeryToken()]
        public JObject setExcecuteScript(queryModel model)
        {
            var url = prefix + baseUrl + "/api/Master/execScriptSql";
            string result = string.Empty;
            var item = new
            {
                param = model.param
            };

            System.Net.WebRequest req = System.Net.WebRequest.Create(url);
            req.Method = "POST";

            // Only param is serialized, so the backend receives a one-property JSON object.
            var jsonString = (new System.Web.Script.Serialization.JavaScriptSerializer()).Serialize(item);


            var token = GlobarVar.GetToken();
            req.Headers.Add("Authorization", "Bearer " + token);

            System.Diagnostics.Debug.WriteLine(jsonString);


            var buffer = System.Text.Encoding.UTF8.GetBytes(jsonString);
            req.ContentType = "application/json;charset=utf-8";
            req.ContentLength = buffer.Length;
            try
            {
                var reqStream = req.GetRequestStream();
                reqStream.Write(buffer, 0, buffer.Length);
                reqStream.Close();





                var resp = req.GetResponse();

                using (var responseStream = resp.GetResponseStream())
                {
                    var reader = new System.IO.StreamReader(responseStream);
                    result = reader.ReadToEnd();
                }
                resp.Close();

                // The backend's result JSON, whatever its shape, is returned directly to the
                // caller.
                JObject json = JsonConvert.DeserializeObject<JObject>(result);
                return json;
            }
            catch (System.Net.WebException ex)
            {

                using (System.IO.Stream stream = Rest.ErrorStream(ex))
                using (System.IO.StreamReader reader = new System.IO.StreamReader(stream))
                {
                    result = reader.ReadToEnd();
                    System.Diagnostics.Debug.WriteLine(reader.ReadToEnd());
                }

                // The backend's error JSON for a failed script call is returned unchanged, without
                // a Flag.
                JObject json = JsonConvert.DeserializeObject<JObject>(result);
                return json;
            }
            catch (Exception ex)
            {
                string data = "Internal Error";
                System.Diagnostics.Debug.WriteLine(data + ex.Message);


                JObject json = new JObject { { "Message", data }, { "Flag", false } };
                return json;
            }
        }
    }
}
