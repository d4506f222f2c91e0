/*
 * Forwards master-data reads and writes (axle types, vehicles, locations, fleets, vehicle brands,
 * tire brands and suppliers) from MVC actions to a backend REST API, and hands the backend's JSON
 * back to the caller. GET actions send a bearer-authorized GET and add a Flag of true on success
 * or false on failure. POST actions build an anonymous object from a model or id, add the
 * signed-in user's id as created_by, send it as UTF-8 JSON and return the backend's JSON without
 * adding a Flag. Every action builds its URL from the shared prefix and baseUrl fields and takes
 * its token from GlobarVar.GetToken. No action keeps state between calls.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Diagnostics;
using System.Web.Script.Serialization;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Microsoft.AspNet.Identity;
using RFID_TMS.Models.Extensions;
using RFID_TMS.Models;
using System.Web.Mvc;
using System.Web;


namespace RFID_TMS.Controllers
{
    public partial class MasterController : Controller
    {
        // ### MASTER TIRE ### //

        [HttpGet]
        public JObject getListAxleType()
        {
            // REST SERVICE
            var request_url = prefix + baseUrl + "/api/Master/getAxisTypeMaster";
            // Trying Get
            WebRequest request = WebRequest.Create(request_url);
            // This action reads from the backend path getAxisTypeMaster, while getListAxle below
            // reads from the path getListAxleType. Trace a call by the URL string, not by the
            // action name. A GET here carries no body, so neither ContentType nor ContentLength is
            // set.
            request.Method = "GET";

            // Header Authorization with Token
            string username = GlobarVar.GetToken();
            // The value named username is the token from GlobarVar.GetToken, sent as "Bearer
            // <token>". The header has to be added before GetResponse, because a WebRequest's
            // headers cannot be changed once the request has been sent.
            request.Headers.Add("Authorization", "Bearer " + username);

            // Starts empty and is filled either from the success body or, in the WebException
            // branch, from the error body. Only one of the two paths writes to it on a given call.
            string responseFromServer = string.Empty;
            // The try covers sending, reading, parsing and adding the Flag. A failure at any of
            // these steps on the success path falls to one of the catches below.
            try
            {
                // For an http URL, GetResponse throws a WebException on a 4xx or 5xx status and on
                // connection or timeout failures. Control then moves to the WebException catch and
                // skips the parsing below.
                WebResponse response = request.GetResponse();
                using (Stream dataStream = response.GetResponseStream())
                {
                    // StreamReader built on the bare stream assumes UTF-8 unless the body starts
                    // with a byte-order mark. ReadToEnd pulls the whole body into one string.
                    StreamReader reader = new StreamReader(dataStream);
                    responseFromServer = reader.ReadToEnd();
                }
                // Closing the response releases its connection. Leaving responses open can stall
                // later requests to the same host.
                response.Close();

                // Any JSON value other than an object, such as an array, makes this cast throw,
                // and the general catch returns the Internal Error object. An empty body gives
                // null, so the Add below throws and ends up in the same catch.
                JObject jsonObject = JsonConvert.DeserializeObject<JObject>(responseFromServer);
                // If the backend reply already has a Flag property, JObject.Add throws and the
                // call returns Internal Error. Otherwise {"Data":[...]} comes back as
                // {"Data":[...],"Flag":true}.
                jsonObject.Add("Flag", true);
                return jsonObject;
            }
            catch (WebException ex)
            {
                // The stream from Rest.ErrorStream is read as the failed reply's body. Both using
                // blocks dispose it and the reader before parsing.
                using (Stream dataStream = Rest.ErrorStream(ex))
                {
                    using (StreamReader reader = new StreamReader(dataStream))
                    {
                        // The whole error body is read into responseFromServer here.
                        responseFromServer = reader.ReadToEnd();
                        System.Diagnostics.Debug.WriteLine(reader.ReadToEnd());
                    }
                }

                // This runs inside a catch block, so the later catch (Exception) does not cover
                // it. A non-JSON or empty error body, or one that already holds a Flag, makes the
                // exception leave the action.
                JObject jsonObject = JsonConvert.DeserializeObject<JObject>(responseFromServer);
                // The backend's error body is returned as-is with Flag false. Callers tell success
                // from failure by Flag, not by the other fields.
                jsonObject.Add("Flag", false);
                return jsonObject;
            }
            catch (Exception ex)
            {
                // The fixed text is returned to the caller and ex.Message goes only to debug
                // output. The result is always {"Message":"Internal Error","Flag":false}.
                string ex_msg = "Internal Error";
                System.Diagnostics.Debug.WriteLine("Error : " + ex.Message);

                JObject jsonObject = new JObject { { "Message", ex_msg } };
                jsonObject.Add("Flag", false);
                return jsonObject;
            }
        }


        /// <summary>
        /// Reads from the backend path getListAxleType. Its success, WebException and general-error
        /// handling matches getListAxleType above: Flag is true only when the reply parsed and the
        /// Flag was added without error.
        /// </summary>
        [HttpGet]
        public JObject getListAxle()
        {
            // REST SERVICE
            var request_url = prefix + baseUrl + "/api/Master/getListAxleType";
            // Trying Get
            WebRequest request = WebRequest.Create(request_url);
            request.Method = "GET";

            // Header Authorization with Token
            string username = GlobarVar.GetToken();
            // Same bearer scheme as every other action in this class. A change to the token format
            // has to be made in each action.
            request.Headers.Add("Authorization", "Bearer " + username);

            string responseFromServer = string.Empty;
            try
            {
                // A non-success status throws here, before any body is read.
                WebResponse response = request.GetResponse();
                using (Stream dataStream = response.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(dataStream);
                    responseFromServer = reader.ReadToEnd();
                }
                response.Close();

                // The same rules hold as above. An empty body or a non-object reply ends in the
                // Internal Error result, because Add or the cast throws inside the try.
                JObject jsonObject = JsonConvert.DeserializeObject<JObject>(responseFromServer);
                jsonObject.Add("Flag", true);
                return jsonObject;
            }
            catch (WebException ex)
            {
                // Error body handling matches the other GET actions.
                using (Stream dataStream = Rest.ErrorStream(ex))
                {
                    using (StreamReader reader = new StreamReader(dataStream))
                    {
                        responseFromServer = reader.ReadToEnd();
                        System.Diagnostics.Debug.WriteLine(reader.ReadToEnd());
                    }
                }

                // A parse failure here is not caught by the general catch, because it is raised
                // from inside a catch block.
                JObject jsonObject = JsonConvert.DeserializeObject<JObject>(responseFromServer);
                jsonObject.Add("Flag", false);
                return jsonObject;
            }
            catch (Exception ex)
            {
                string ex_msg = "Internal Error";
                System.Diagnostics.Debug.WriteLine("Error : " + ex.Message);

                // Message is set first and Flag added after. The result has the same two keys as
                // the POST actions' general-error result.
                JObject jsonObject = new JObject { { "Message", ex_msg } };
                jsonObject.Add("Flag", false);
                return jsonObject;
            }
        }


        // ### MASTER VEHICLE ### //

        [HttpPost]
        [ValidateHeaderAntiForgeryToken]
        public JObject SetMasterVehicle(MasterVehicle model)
        {
            // created_by comes from the signed-in identity through GetIdUser, not from the posted
            // model.
            string user_login = User.Identity.GetIdUser();

            // The vehicle fields are sent to setVehicle in the body, unlike DelVehicle, which also
            // puts its ids in the URL path.
            var request_url = prefix + baseUrl + "/api/Master/setVehicle";
            string responseFromServer = string.Empty;

            // The anonymous property names become the JSON keys, so renaming one changes what the
            // backend receives. For example, vehicle_id "V1" with created_by "u7" serializes to
            // {"vehicle_id":"V1",...,"created_by":"u7"}, and null model values appear as null.
            var data = new
            {
                vehicle_id = model.vehicle_id,
                vehicle_name = model.vehicle_name,
                brand_vhc_id = model.brand_vhc_id,
                axis_type = model.axis_type,
                vehicle_type_id = model.vehicle_type_id,
                vehicle_img = model.vehicle_img,
                created_by = user_login
            };

            WebRequest request = WebRequest.Create(request_url);
            // The request is a POST with a JSON body. ContentLength has to be set before
            // GetRequestStream, because it cannot be changed once writing has started.
            request.Method = "POST";

            //API TOKEN
            string username = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + username);

            // A new JavaScriptSerializer per call turns the anonymous object into a JSON string.
            // That string goes to debug output on the next line, created_by included.
            string jsonData = new JavaScriptSerializer().Serialize(data);
            System.Diagnostics.Debug.WriteLine(jsonData);

            // The body is sent as UTF-8 bytes, matching the charset declared in ContentType.
            var PostData = Encoding.UTF8.GetBytes(jsonData);

            request.ContentType = "application/json;charset=utf-8";
            // ContentLength is the byte count, not the character count. {"a":"é"} is 9 characters
            // but 10 UTF-8 bytes, and a mismatch between this value and the bytes written makes
            // the write or send fail.
            request.ContentLength = PostData.Length;

            // Write data
            try
            {
                // Writing the body and closing the stream finishes the upload before GetResponse
                // waits for the reply. Any failure here is caught below like a send failure.
                Stream stream = request.GetRequestStream();
                stream.Write(PostData, 0, PostData.Length);
                stream.Close();

                // Get response  
                using (WebResponse response = request.GetResponse())
                {
                    // Get the response stream  
                    using (stream = response.GetResponseStream())
                    {
                        // The using statement reassigns the outer stream variable to the response
                        // stream, which is disposed at the end of the block.
                        StreamReader reader = new StreamReader(stream);
                        responseFromServer = reader.ReadToEnd();
                    }
                    response.Close();
                    // On success the backend's JSON is returned unchanged, with no Flag added,
                    // unlike the GET actions. An empty body gives a null JObject back to the
                    // caller.
                    JObject jsonObject = JsonConvert.DeserializeObject<JObject>(responseFromServer);
                    return jsonObject;
                }
            }
            catch (WebException ex)
            {
                // For POST actions the error body is also returned without a Flag, so callers must
                // read the backend's own fields to tell outcomes apart.
                using (Stream dataStream = Rest.ErrorStream(ex))
                {
                    using (StreamReader reader = new StreamReader(dataStream))
                    {
                        responseFromServer = reader.ReadToEnd();
                        System.Diagnostics.Debug.WriteLine(reader.ReadToEnd());
                    }
                }

                // As in the GET actions, a parse failure here escapes the action instead of
                // reaching the general catch.
                JObject jsonObject = JsonConvert.DeserializeObject<JObject>(responseFromServer);
                return jsonObject;
            }
            catch (Exception ex)
            {
                string ex_msg = "Internal Error";
                System.Diagnostics.Debug.WriteLine(ex_msg + ex.Message);
                // Only this branch adds Flag false in the POST actions.
                JObject jsonObject = new JObject { { "Message", ex_msg }, { "Flag", false } };
                return jsonObject;
            }
        }

        [HttpPost]
        [ValidateHeaderAntiForgeryToken]
        public JObject DelVehicle(string vehicle_id)
        {
            // The same user id is sent twice, once in the URL path and once as created_by in the
            // body.
            string user_login = User.Identity.GetIdUser();

            // Both ids are escaped with Uri.EscapeDataString, and a null becomes an empty segment.
            // For example, vehicle_id "A 1/2" and user "u7" give /deleteVehicle/A%201%2F2/u7,
            // while a null vehicle_id gives /deleteVehicle//u7.
            var request_url = prefix + baseUrl + "/api/Master/deleteVehicle/" + Uri.EscapeDataString(vehicle_id ?? string.Empty) + "/" + Uri.EscapeDataString(user_login ?? string.Empty);
            string responseFromServer = string.Empty;

            // The body repeats the values from the path, so the backend receives them in both
            // places.
            var data = new
            {
                vehicle_id = vehicle_id,
                created_by = user_login
            };

            WebRequest request = WebRequest.Create(request_url);
            request.Method = "POST";

            //API TOKEN
            string username = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + username);

            string jsonData = new JavaScriptSerializer().Serialize(data);
            System.Diagnostics.Debug.WriteLine(jsonData);

            var PostData = Encoding.UTF8.GetBytes(jsonData);

            request.ContentType = "application/json;charset=utf-8";
            request.ContentLength = PostData.Length;

            // Write data
            try
            {
                Stream stream = request.GetRequestStream();
                stream.Write(PostData, 0, PostData.Length);
                stream.Close();

                // Get response  
                using (WebResponse response = request.GetResponse())
                {
                    // Get the response stream  
                    using (stream = response.GetResponseStream())
                    {
                        StreamReader reader = new StreamReader(stream);
                        responseFromServer = reader.ReadToEnd();
                    }
                    response.Close();
                    // The backend's delete reply is returned as-is.
                    JObject jsonObject = JsonConvert.DeserializeObject<JObject>(responseFromServer);
                    return jsonObject;
                }
            }
            catch (WebException ex)
            {
                using (Stream dataStream = Rest.ErrorStream(ex))
                {
                    using (StreamReader reader = new StreamReader(dataStream))
                    {
                        responseFromServer = reader.ReadToEnd();
                        System.Diagnostics.Debug.WriteLine(reader.ReadToEnd());
                    }
                }

                // Error handling matches SetMasterVehicle.
                JObject jsonObject = JsonConvert.DeserializeObject<JObject>(responseFromServer);
                return jsonObject;
            }
            catch (Exception ex)
            {
                string ex_msg = "Internal Error";
                System.Diagnostics.Debug.WriteLine(ex_msg + ex.Message);
                JObject jsonObject = new JObject { { "Message", ex_msg }, { "Flag", false } };
                return jsonObject;
            }
        }



        // ### MASTER LOCATION ### //

        [HttpGet]
        public JObject getListLocation()
        {
            // REST SERVICE
            var request_url = prefix + baseUrl + "/api/Master/getLocationMaster";
            // Trying Get
            WebRequest request = WebRequest.Create(request_url);
            // Reads the location master list. Its Flag rules match the other GET actions.
            request.Method = "GET";

            // Header Authorization with Token
            string username = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + username);

            string responseFromServer = string.Empty;
            try
            {
                WebResponse response = request.GetResponse();
                using (Stream dataStream = response.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(dataStream);
                    responseFromServer = reader.ReadToEnd();
                }
                response.Close();

                // Parsing and the Flag rules match getListAxleType.
                JObject jsonObject = JsonConvert.DeserializeObject<JObject>(responseFromServer);
                jsonObject.Add("Flag", true);
                return jsonObject;
            }
            catch (WebException ex)
            {
                using (Stream dataStream = Rest.ErrorStream(ex))
                {
                    using (StreamReader reader = new StreamReader(dataStream))
                    {
                        responseFromServer = reader.ReadToEnd();
                        System.Diagnostics.Debug.WriteLine(reader.ReadToEnd());
                    }
                }

                // Failure handling matches the other GET actions.
                JObject jsonObject = JsonConvert.DeserializeObject<JObject>(responseFromServer);
                jsonObject.Add("Flag", false);
                return jsonObject;
            }
            catch (Exception ex)
            {
                string ex_msg = "Internal Error";
                System.Diagnostics.Debug.WriteLine("Error : " + ex.Message);

                JObject jsonObject = new JObject { { "Message", ex_msg } };
                jsonObject.Add("Flag", false);
                return jsonObject;
            }
        }

        [HttpPost]
        [ValidateHeaderAntiForgeryToken]
        public JObject SetMasterLocation(MasterLocation model)
        {
            // The signed-in user's id becomes created_by.
            string user_login = User.Identity.GetIdUser();

            var request_url = prefix + baseUrl + "/api/Master/setLocation";
            string responseFromServer = string.Empty;

            // location_name comes from model.location and area_name from model.area, so the model
            // and JSON names differ. The other fields besides location_id, location_type_id and
            // created_by are fixed string literals, sent unchanged on every call whatever the
            // model holds.
            var data = new
            {
                location_id = model.location_id,
                location_name = model.location,
                location_type_id = model.location_type_id,
                location_mat_code = "A00",
                location_cost = "0",
                duration = "1",
                duration_trip = "0",
                area_name = model.area,
                group_name = "1",
                group_location_id = "0",
                created_by = user_login
            };


            WebRequest request = WebRequest.Create(request_url);
            request.Method = "POST";

            //API TOKEN
            string username = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + username);

            // Each literal is a string, so it serializes quoted. For example, location_cost is
            // sent as "0", not as the number 0.
            string jsonData = new JavaScriptSerializer().Serialize(data);
            System.Diagnostics.Debug.WriteLine(jsonData);

            var PostData = Encoding.UTF8.GetBytes(jsonData);

            request.ContentType = "application/json;charset=utf-8";
            request.ContentLength = PostData.Length;

            // Write data
            try
            {
                Stream stream = request.GetRequestStream();
                stream.Write(PostData, 0, PostData.Length);
                stream.Close();

                // Get response  
                using (WebResponse response = request.GetResponse())
                {
                    // Get the response stream  
                    using (stream = response.GetResponseStream())
                    {
                        StreamReader reader = new StreamReader(stream);
                        responseFromServer = reader.ReadToEnd();
                    }
                    response.Close();
                    // The reply is returned unchanged, and a null is returned for an empty body.
                    JObject jsonObject = JsonConvert.DeserializeObject<JObject>(responseFromServer);
                    return jsonObject;
                }
            }
            catch (WebException ex)
            {
                using (Stream dataStream = Rest.ErrorStream(ex))
                {
                    using (StreamReader reader = new StreamReader(dataStream))
                    {
                        responseFromServer = reader.ReadToEnd();
                        System.Diagnostics.Debug.WriteLine(reader.ReadToEnd());
                    }
                }

                // The error body is returned without a Flag.
                JObject jsonObject = JsonConvert.DeserializeObject<JObject>(responseFromServer);
                return jsonObject;
            }
            catch (Exception ex)
            {
                string ex_msg = "Internal Error";
                System.Diagnostics.Debug.WriteLine(ex_msg + ex.Message);
                // Same general-error shape as the other POST actions.
                JObject jsonObject = new JObject { { "Message", ex_msg }, { "Flag", false } };
                return jsonObject;
            }
        }

        [HttpPost]
        [ValidateHeaderAntiForgeryToken]
        public JObject DelLocation(string location_id)
        {
            string user_login = User.Identity.GetIdUser();

            // Unlike DelVehicle, the URL carries no ids. location_id and created_by travel only in
            // the JSON body.
            var request_url = prefix + baseUrl + "/api/Master/deleteLocation";
            string responseFromServer = string.Empty;

            // A null location_id serializes as null in the body, because nothing here replaces it
            // with an empty string.
            var data = new
            {
                location_id = location_id,
                created_by = user_login
            };

            WebRequest request = WebRequest.Create(request_url);
            request.Method = "POST";

            //API TOKEN
            string username = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + username);

            string jsonData = new JavaScriptSerializer().Serialize(data);
            System.Diagnostics.Debug.WriteLine(jsonData);

            var PostData = Encoding.UTF8.GetBytes(jsonData);

            request.ContentType = "application/json;charset=utf-8";
            request.ContentLength = PostData.Length;

            // Write data
            try
            {
                Stream stream = request.GetRequestStream();
                stream.Write(PostData, 0, PostData.Length);
                stream.Close();

                // Get response  
                using (WebResponse response = request.GetResponse())
                {
                    // Get the response stream  
                    using (stream = response.GetResponseStream())
                    {
                        StreamReader reader = new StreamReader(stream);
                        responseFromServer = reader.ReadToEnd();
                    }
                    response.Close();
                    // The backend's reply is returned as-is.
                    JObject jsonObject = JsonConvert.DeserializeObject<JObject>(responseFromServer);
                    return jsonObject;
                }
            }
            catch (WebException ex)
            {
                using (Stream dataStream = Rest.ErrorStream(ex))
                {
                    using (StreamReader reader = new StreamReader(dataStream))
                    {
                        responseFromServer = reader.ReadToEnd();
                        System.Diagnostics.Debug.WriteLine(reader.ReadToEnd());
                    }
                }

                // As elsewhere, a parse failure in this catch escapes the action.
                JObject jsonObject = JsonConvert.DeserializeObject<JObject>(responseFromServer);
                return jsonObject;
            }
            catch (Exception ex)
            {
                string ex_msg = "Internal Error";
                System.Diagnostics.Debug.WriteLine(ex_msg + ex.Message);
                JObject jsonObject = new JObject { { "Message", ex_msg }, { "Flag", false } };
                return jsonObject;
            }
        }


        // ### FLEET ### //

        // GET INFO
        [HttpGet]
        public JObject getListFleet()
        {
            // REST SERVICE
            var request_url = prefix + baseUrl + "/api/Master/getFleet";
            // Trying Get
            WebRequest request = WebRequest.Create(request_url);
            // Reads the fleet list from getFleet. The request has no body and no query parameters.
            request.Method = "GET";

            // Header Authorization with Token
            string username = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + username);

            string responseFromServer = string.Empty;
            try
            {
                WebResponse response = request.GetResponse();
                using (Stream dataStream = response.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(dataStream);
                    responseFromServer = reader.ReadToEnd();
                }
                response.Close();

                // Flag true is added only after the body parses as a JSON object.
                JObject jsonObject = JsonConvert.DeserializeObject<JObject>(responseFromServer);
                jsonObject.Add("Flag", true);
                return jsonObject;
            }
            catch (WebException ex)
            {
                using (Stream dataStream = Rest.ErrorStream(ex))
                {
                    using (StreamReader reader = new StreamReader(dataStream))
                    {
                        responseFromServer = reader.ReadToEnd();
                        System.Diagnostics.Debug.WriteLine(reader.ReadToEnd());
                    }
                }

                // Flag false with the backend's error body.
                JObject jsonObject = JsonConvert.DeserializeObject<JObject>(responseFromServer);
                jsonObject.Add("Flag", false);
                return jsonObject;
            }
            catch (Exception ex)
            {
                string ex_msg = "Internal Error";
                System.Diagnostics.Debug.WriteLine("Error : " + ex.Message);

                // The general-error result matches every other action.
                JObject jsonObject = new JObject { { "Message", ex_msg } };
                jsonObject.Add("Flag", false);
                return jsonObject;
            }
        }


        // ### MASTER BRAND VEHICLE ### //
        [HttpPost]
        [ValidateHeaderAntiForgeryToken]
        public JObject setMasterVehicleBrand(MasterBrandVehicle model)
        {
            // created_by comes from the signed-in user id.
            string user_login = User.Identity.GetIdUser();


            // The brand id and name are posted to setBrandVehicle.
            var request_url = prefix + baseUrl + "/api/Master/setBrandVehicle";
            string responseFromServer = string.Empty;

            // Only three keys are sent: brand_vhc_id, brand_vhc_name and created_by.
            var data = new
            {
                brand_vhc_id = model.brand_vhc_id,
                brand_vhc_name = model.brand_vhc_name,
                created_by = user_login
            };

            WebRequest request = WebRequest.Create(request_url);
            request.Method = "POST";

            //API TOKEN
            string username = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + username);

            string jsonData = new JavaScriptSerializer().Serialize(data);
            System.Diagnostics.Debug.WriteLine(jsonData);

            var PostData = Encoding.UTF8.GetBytes(jsonData);

            request.ContentType = "application/json;charset=utf-8";
            request.ContentLength = PostData.Length;

            // Write data
            try
            {
                Stream stream = request.GetRequestStream();
                stream.Write(PostData, 0, PostData.Length);
                stream.Close();

                // Get response  
                using (WebResponse response = request.GetResponse())
                {
                    // Get the response stream  
                    using (stream = response.GetResponseStream())
                    {
                        StreamReader reader = new StreamReader(stream);
                        responseFromServer = reader.ReadToEnd();
                    }
                    response.Close();
                    // The reply is returned without a Flag.
                    JObject jsonObject = JsonConvert.DeserializeObject<JObject>(responseFromServer);
                    return jsonObject;
                }
            }
            catch (WebException ex)
            {
                using (Stream dataStream = Rest.ErrorStream(ex))
                {
                    using (StreamReader reader = new StreamReader(dataStream))
                    {
                        responseFromServer = reader.ReadToEnd();
                        System.Diagnostics.Debug.WriteLine(reader.ReadToEnd());
                    }
                }

                // The error body is returned without a Flag.
                JObject jsonObject = JsonConvert.DeserializeObject<JObject>(responseFromServer);
                return jsonObject;
            }
            catch (Exception ex)
            {
                string ex_msg = "Internal Error";
                System.Diagnostics.Debug.WriteLine(ex_msg + ex.Message);
                JObject jsonObject = new JObject { { "Message", ex_msg }, { "Flag", false } };
                return jsonObject;
            }
        }

        [HttpPost]
        [ValidateHeaderAntiForgeryToken]
        public JObject DelBrandVehicle(string brand_vhc_id)
        {
            // The user id is sent only as created_by in the body, and the URL has no path
            // parameters.
            string user_login = User.Identity.GetIdUser();

            var request_url = prefix + baseUrl + "/api/Master/deleteBrandVehicle";
            string responseFromServer = string.Empty;

            // The brand id is sent exactly as received. A null goes out as JSON null.
            var data = new
            {
                brand_vhc_id = brand_vhc_id,
                created_by = user_login
            };

            WebRequest request = WebRequest.Create(request_url);
            request.Method = "POST";

            //API TOKEN
            string username = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + username);

            string jsonData = new JavaScriptSerializer().Serialize(data);
            System.Diagnostics.Debug.WriteLine(jsonData);

            var PostData = Encoding.UTF8.GetBytes(jsonData);

            request.ContentType = "application/json;charset=utf-8";
            request.ContentLength = PostData.Length;

            // Write data
            try
            {
                Stream stream = request.GetRequestStream();
                stream.Write(PostData, 0, PostData.Length);
                stream.Close();

                // Get response  
                using (WebResponse response = request.GetResponse())
                {
                    // Get the response stream  
                    using (stream = response.GetResponseStream())
                    {
                        StreamReader reader = new StreamReader(stream);
                        responseFromServer = reader.ReadToEnd();
                    }
                    response.Close();
                    // The backend's delete reply is returned unchanged.
                    JObject jsonObject = JsonConvert.DeserializeObject<JObject>(responseFromServer);
                    return jsonObject;
                }
            }
            catch (WebException ex)
            {
                using (Stream dataStream = Rest.ErrorStream(ex))
                {
                    using (StreamReader reader = new StreamReader(dataStream))
                    {
                        responseFromServer = reader.ReadToEnd();
                        System.Diagnostics.Debug.WriteLine(reader.ReadToEnd());
                    }
                }

                // A parse failure here is not handled by the general catch.
                JObject jsonObject = JsonConvert.DeserializeObject<JObject>(responseFromServer);
                return jsonObject;
            }
            catch (Exception ex)
            {
                string ex_msg = "Internal Error";
                System.Diagnostics.Debug.WriteLine(ex_msg + ex.Message);
                JObject jsonObject = new JObject { { "Message", ex_msg }, { "Flag", false } };
                return jsonObject;
            }
        }


        // ### MASTER BRAND TIRE ### //
        [HttpPost]
        [ValidateHeaderAntiForgeryToken]
        public JObject setMasterTireBrand(MasterBrandTire model)
        {
            // created_by comes from the signed-in user.
            string user_login = User.Identity.GetIdUser();


            var request_url = prefix + baseUrl + "/api/Master/setBrandTire";
            string responseFromServer = string.Empty;

            // The tire brand id, name and created_by are the only keys sent to setBrandTire.
            var data = new
            {
                brand_tire_id = model.brand_tire_id,
                brand_tire_name = model.brand_tire_name,
                created_by = user_login
            };

            WebRequest request = WebRequest.Create(request_url);
            request.Method = "POST";

            //API TOKEN
            string username = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + username);

            string jsonData = new JavaScriptSerializer().Serialize(data);
            System.Diagnostics.Debug.WriteLine(jsonData);

            var PostData = Encoding.UTF8.GetBytes(jsonData);

            request.ContentType = "application/json;charset=utf-8";
            // ContentLength matches the UTF-8 bytes written below.
            request.ContentLength = PostData.Length;

            // Write data
            try
            {
                Stream stream = request.GetRequestStream();
                stream.Write(PostData, 0, PostData.Length);
                stream.Close();

                // Get response  
                using (WebResponse response = request.GetResponse())
                {
                    // Get the response stream  
                    using (stream = response.GetResponseStream())
                    {
                        StreamReader reader = new StreamReader(stream);
                        responseFromServer = reader.ReadToEnd();
                    }
                    response.Close();
                    // Success returns the backend JSON as-is.
                    JObject jsonObject = JsonConvert.DeserializeObject<JObject>(responseFromServer);
                    return jsonObject;
                }
            }
            catch (WebException ex)
            {
                using (Stream dataStream = Rest.ErrorStream(ex))
                {
                    using (StreamReader reader = new StreamReader(dataStream))
                    {
                        responseFromServer = reader.ReadToEnd();
                        System.Diagnostics.Debug.WriteLine(reader.ReadToEnd());
                    }
                }

                // The error body is passed through without a Flag.
                JObject jsonObject = JsonConvert.DeserializeObject<JObject>(responseFromServer);
                return jsonObject;
            }
            catch (Exception ex)
            {
                string ex_msg = "Internal Error";
                System.Diagnostics.Debug.WriteLine(ex_msg + ex.Message);
                JObject jsonObject = new JObject { { "Message", ex_msg }, { "Flag", false } };
                return jsonObject;
            }
        }

        [HttpPost]
        [ValidateHeaderAntiForgeryToken]
        public JObject DelBrandTire(string brand_tire_id)
        {
            // The user id is sent in the body only.
            string user_login = User.Identity.GetIdUser();

            var request_url = prefix + baseUrl + "/api/Master/deleteBrandTire";
            string responseFromServer = string.Empty;

            // brand_tire_id is posted unchanged. The path deleteBrandTire carries no parameters.
            var data = new
            {
                brand_tire_id = brand_tire_id,
                created_by = user_login
            };

            WebRequest request = WebRequest.Create(request_url);
            request.Method = "POST";

            //API TOKEN
            string username = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + username);

            string jsonData = new JavaScriptSerializer().Serialize(data);
            System.Diagnostics.Debug.WriteLine(jsonData);

            var PostData = Encoding.UTF8.GetBytes(jsonData);

            request.ContentType = "application/json;charset=utf-8";
            request.ContentLength = PostData.Length;

            // Write data
            try
            {
                Stream stream = request.GetRequestStream();
                stream.Write(PostData, 0, PostData.Length);
                stream.Close();

                // Get response  
                using (WebResponse response = request.GetResponse())
                {
                    // Get the response stream  
                    using (stream = response.GetResponseStream())
                    {
                        StreamReader reader = new StreamReader(stream);
                        responseFromServer = reader.ReadToEnd();
                    }
                    response.Close();
                    // The reply is returned unchanged, or null for an empty body.
                    JObject jsonObject = JsonConvert.DeserializeObject<JObject>(responseFromServer);
                    return jsonObject;
                }
            }
            catch (WebException ex)
            {
                using (Stream dataStream = Rest.ErrorStream(ex))
                {
                    using (StreamReader reader = new StreamReader(dataStream))
                    {
                        responseFromServer = reader.ReadToEnd();
                        System.Diagnostics.Debug.WriteLine(reader.ReadToEnd());
                    }
                }

                // The same catch-block parsing rule holds as in the other POST actions.
                JObject jsonObject = JsonConvert.DeserializeObject<JObject>(responseFromServer);
                return jsonObject;
            }
            catch (Exception ex)
            {
                string ex_msg = "Internal Error";
                System.Diagnostics.Debug.WriteLine(ex_msg + ex.Message);
                JObject jsonObject = new JObject { { "Message", ex_msg }, { "Flag", false } };
                return jsonObject;
            }
        }

        // ### MASTER SUPPLIER ### //

        [HttpPost]
        [ValidateHeaderAntiForgeryToken]
        public JObject setMasterSupplier(MasterSupplier model)
        {
            // created_by is taken from the signed-in identity.
            string user_login = User.Identity.GetIdUser();


            var request_url = prefix + baseUrl + "/api/Master/setSupplier";
            string responseFromServer = string.Empty;

            // supplier_id, supplier_name and created_by are the only keys sent to setSupplier.
            // Model fields not listed here are never sent.
            var data = new
            {
                supplier_id = model.supplier_id,
                supplier_name = model.supplier_name,
                created_by = user_login
            };

            WebRequest request = WebRequest.Create(request_url);
            request.Method = "POST";

            //API TOKEN
            string username = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + username);

            string jsonData = new JavaScriptSerializer().Serialize(data);
            System.Diagnostics.Debug.WriteLine(jsonData);

            var PostData = Encoding.UTF8.GetBytes(jsonData);

            request.ContentType = "application/json;charset=utf-8";
            request.ContentLength = PostData.Length;

            // Write data
            try
            {
                Stream stream = request.GetRequestStream();
                stream.Write(PostData, 0, PostData.Length);
                stream.Close();

                // Get response  
                using (WebResponse response = request.GetResponse())
                {
                    // Get the response stream  
                    using (stream = response.GetResponseStream())
                    {
                        StreamReader reader = new StreamReader(stream);
                        responseFromServer = reader.ReadToEnd();
                    }
                    response.Close();
                    // Success returns the backend JSON without a Flag.
                    JObject jsonObject = JsonConvert.DeserializeObject<JObject>(responseFromServer);
                    return jsonObject;
                }
            }
            catch (WebException ex)
            {
                using (Stream dataStream = Rest.ErrorStream(ex))
                {
                    using (StreamReader reader = new StreamReader(dataStream))
                    {
                        responseFromServer = reader.ReadToEnd();
                        System.Diagnostics.Debug.WriteLine(reader.ReadToEnd());
                    }
                }

                // A WebException's body is returned without a Flag, and a parse failure here
                // escapes the action.
                JObject jsonObject = JsonConvert.DeserializeObject<JObject>(responseFromServer);
                return jsonObject;
            }
            catch (Exception ex)
            {
                string ex_msg = "Internal Error";
                System.Diagnostics.Debug.WriteLine(ex_msg + ex.Message);
                // Any other failure yields {"Message":"Internal Error","Flag":false}.
                JObject jsonObject = new JObject { { "Message", ex_msg }, { "Flag", false } };
                return jsonObject;
            }
        }
    }
}
