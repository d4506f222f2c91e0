/*
 * Relays the receiving, consignment and register screens' calls to a back-end REST service and
 * hands its JSON replies back to the browser. Each action builds a URL from prefix, baseUrl and a
 * fixed api route, adds a bearer token from GlobarVar.GetToken, sends one synchronous
 * HttpWebRequest and parses the reply into a JObject. The GET report actions add a Flag property:
 * true for a success reply, false for an error status or any failure here. The POST actions
 * serialize an anonymous object to UTF-8 JSON as the request body and return the back-end's reply
 * unchanged, adding Flag only when the call fails before any reply is read. These are MVC actions
 * with a non-ActionResult return type, so MVC writes out the JObject's string form as the response
 * content.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Dynamic;
using System.IO;
using System.Net;
using System.Security.Claims;
using System.Text;
using System.Web;
using System.Web.Mvc;
using System.Web.Script.Serialization;
using System.Web.Security;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RFID_TMS.Models;
using RFID_TMS.Models.Extensions;

namespace RFID_TMS.Controllers
{
    public partial class ProcessController : Controller
    {
        // GET: Process
        public ActionResult popUpInputManualTyre()
        {
            // The view gets its settings through ViewBag: the service base URL, the signed-in
            // user's id from the identity and pathDir.
            ViewBag.baseUrl = baseUrl;
            ViewBag.User_Id = User.Identity.GetIdUser();
            ViewBag.pathDir = pathDir;
            // View() with no name renders the view that matches the action name,
            // popUpInputManualTyre.
            return View();
        }

        /// <summary>
        /// Fetches the receive report for a date range and a supplier. If supplier_id is "5", the
        /// URL ends in "/getRptReceive/{start}/{end}/5".
        /// </summary>
        [HttpGet]
        public JObject getProcessReceive(string strDateStart, string strDateEnd, string supplier_id)
        {
            // Each argument goes through EscapePathSegment before it is joined with "/", in the
            // fixed order start, end, supplier. Reordering the concatenation changes which value
            // lands in which slot of the route.
            var url = prefix + baseUrl + "/api/Report/getRptReceive/" + EscapePathSegment(strDateStart) + "/" + EscapePathSegment(strDateEnd) + "/" + EscapePathSegment(supplier_id);
            var httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
            httpWebRequest.Method = "GET";
            // A token is fetched for every call. The header value is "Bearer ", with its trailing
            // space, followed by the token.
            var txtToken = GlobarVar.GetToken();
            httpWebRequest.Headers.Add("Authorization", "Bearer " + txtToken);

            // jsonResult starts empty so that both the success path and the WebException path can
            // fill the same variable.
            string jsonResult = string.Empty;
            try
            {
                // GetResponse sends the request and blocks until the reply headers arrive. For an
                // error status it throws WebException and does not return, so the code below only
                // handles success replies.
                HttpWebResponse httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    // ReadToEnd loads the whole body into one string, so a large report is held
                    // fully in memory before it is parsed.
                    jsonResult = streamReader.ReadToEnd();                   
                }
                // Closing the response releases its connection, so later requests to the same host
                // do not wait for it.
                httpResponse.Close();
                // DeserializeObject<JObject> needs a top-level JSON object. For example, a body of
                // {"Data":[...]} becomes {"Data":[...],"Flag":true} after the next line.
                JObject tData = JsonConvert.DeserializeObject<JObject>(jsonResult);
                // JObject.Add throws if the body already has a property named Flag. The general
                // catch below then turns that reply into the Internal Error result.
                tData.Add("Flag", true);
                return tData;

            }
            catch (WebException ex)
            {
                // The nested using blocks dispose the reader and the error stream even when
                // reading throws.
                using (Stream result = Rest.ErrorStream(ex))
                {
                    using (var streamReader = new StreamReader(result))
                    {
                        jsonResult = streamReader.ReadToEnd();
                        Debug.WriteLine(streamReader.ReadToEnd());
                    }
                }

                JObject Results = JsonConvert.DeserializeObject<JObject>(jsonResult);
                // On a non-2xx status HttpWebRequest throws WebException, and the back-end's error
                // body is read from ex.Response. A missing or non-object body becomes
                // {"Message": ...} in Rest.ErrorStream.
                Results.Add("Flag", false);
                // No HTTP status is set, so the browser gets the content result's normal 200
                // status. Flag is the only failure signal the caller sees.
                return Results;
            }
            catch (Exception ex)
            {
                // Every other exception, such as a parse failure or a Flag already present, is
                // replaced by the fixed text "Internal Error", so the caller never sees exception
                // details.
                string txt = "Internal Error";
                // Debug.WriteLine is compiled only when DEBUG is defined, so in a release build
                // the exception message is not recorded anywhere.
                Debug.WriteLine("Error : " + ex.Message);
                JObject Results = new JObject { { "Message", txt } };
                Results.Add("Flag", false);
                return Results;
            }
        }

        /// <summary>
        /// Fetches the lines of one receiving by its number, which is sent as a single escaped path
        /// segment. It returns the same Flag-marked shape as the list report.
        /// </summary>
        [HttpGet]
        public JObject getProcessReceiveDetail(string receive_no)
        {
            var url = prefix + baseUrl + "/api/Report/getRptReceiveDetail/" + EscapePathSegment(receive_no);
            var httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
            httpWebRequest.Method = "GET";
            var txtToken = GlobarVar.GetToken();
            httpWebRequest.Headers.Add("Authorization", "Bearer " + txtToken);

            string jsonResult = string.Empty;
            try
            {
                HttpWebResponse httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    jsonResult = streamReader.ReadToEnd();
                }
                httpResponse.Close();
                JObject tData = JsonConvert.DeserializeObject<JObject>(jsonResult);
                tData.Add("Flag", true);
                // In a debug build this logs the whole reply, Flag included.
                Debug.WriteLine(tData);
                return tData;

            }
            catch (WebException ex)
            {
                using (Stream result = Rest.ErrorStream(ex))
                {
                    using (var streamReader = new StreamReader(result))
                    {
                        jsonResult = streamReader.ReadToEnd();
                        Debug.WriteLine(streamReader.ReadToEnd());
                    }
                }

                // As in the list report, the back-end's error body is returned with Flag set to
                // false.
                JObject tData = JsonConvert.DeserializeObject<JObject>(jsonResult);
                tData.Add("Flag", false);
                return tData;
            }
            catch (Exception ex)
            {
                string txt = "Internal Error";
                Debug.WriteLine("Error : " + ex.Message);
                JObject tData = new JObject { { "Message", txt } };
                tData.Add("Flag", false);
                return tData;
            }
        }

        /// <summary>
        /// Fetches the consignment receive report. Its parameter order and escaping match
        /// getProcessReceive, and only the route, getRptConsReceive, differs.
        /// </summary>
        [HttpGet]
        public JObject getProcessConsignment(string strDateStart, string strDateEnd, string supplier_id)
        {
            var url = prefix + baseUrl + "/api/Report/getRptConsReceive/" + EscapePathSegment(strDateStart) + "/" + EscapePathSegment(strDateEnd) + "/" + EscapePathSegment(supplier_id);
            var httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
            httpWebRequest.Method = "GET";
            var txtToken = GlobarVar.GetToken();
            httpWebRequest.Headers.Add("Authorization", "Bearer " + txtToken);

            string jsonResult = string.Empty;
            try
            {
                HttpWebResponse httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    jsonResult = streamReader.ReadToEnd();
                }
                httpResponse.Close();
                JObject tData = JsonConvert.DeserializeObject<JObject>(jsonResult);
                tData.Add("Flag", true);
                return tData;
            }
            catch (WebException ex)
            {
                using (Stream result = Rest.ErrorStream(ex))
                {
                    using (var streamReader = new StreamReader(result))
                    {
                        jsonResult = streamReader.ReadToEnd();
                        Debug.WriteLine(streamReader.ReadToEnd());
                    }
                }
                // The error body gets Flag false, so callers treat this the same way as the other
                // report failures.
                JObject tData = JsonConvert.DeserializeObject<JObject>(jsonResult);
                tData.Add("Flag", false);
                return tData;
            }
            catch (Exception ex)
            {
                string txt = "Internal Error";
                Debug.WriteLine("Error : " + ex.Message);
                JObject tData = new JObject { { "Message", txt } };
                tData.Add("Flag", false);

                return tData;
            }
        }
        /// <summary>
        /// Fetches the detail lines of one consignment receiving by its number, using the same Flag
        /// convention as the other GET actions.
        /// </summary>
        [HttpGet]
        public JObject getProcessConsignmentDetail(string receive_no)
        {
            var url = prefix + baseUrl + "/api/Report/getRptConsReceiveDetail/" + EscapePathSegment(receive_no);
            var httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
            httpWebRequest.Method = "GET";
            var txtToken = GlobarVar.GetToken();
            httpWebRequest.Headers.Add("Authorization", "Bearer " + txtToken);

            string jsonResult = string.Empty;
            try
            {
                HttpWebResponse httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    jsonResult = streamReader.ReadToEnd();
                }
                httpResponse.Close();
                JObject tData = JsonConvert.DeserializeObject<JObject>(jsonResult);
                tData.Add("Flag", true);
                Debug.WriteLine(tData);
                return tData;
            }
            catch (WebException ex)
            {
                using (Stream result = Rest.ErrorStream(ex))
                {
                    using (var streamReader = new StreamReader(result))
                    {
                        jsonResult = streamReader.ReadToEnd();
                        Debug.WriteLine(streamReader.ReadToEnd());
                    }
                }

                JObject tData = JsonConvert.DeserializeObject<JObject>(jsonResult);
                tData.Add("Flag", false);
                return tData;
            }
            catch (Exception ex)
            {
                string txt = "Internal Error";
                Debug.WriteLine("Error : " + ex.Message);
                JObject tData = new JObject { { "Message", txt } };
                tData.Add("Flag", false);
                return tData;
            }
        }
        /// <summary>
        /// Posts a new receiving to the back-end. Unlike the GET actions, its success and back-end
        /// error replies are returned without a Flag property.
        /// </summary>
        [HttpPost]
        [ValidateHeaderAntiForgeryToken]
        public JObject setProcessReceive(ProcessReceive model)
        {
            // The signed-in user's id is sent in the body's location_id slot, not a value taken
            // from the model.
            var Iduser = User.Identity.GetIdUser();
            var url = prefix + baseUrl + "/api/Process/setReceiving";
            string jsonResult = string.Empty;
            // The anonymous object's property names become the JSON keys exactly, so renaming one
            // changes what the back-end receives. model.data_detail_serial_number goes out under
            // the key "data".
            var postJson = new
            {
                receive_no = model.receive_no,
                date_created = model.date_created,
                supplier_id = model.supplier_id,
                description = model.description,
                data = model.data_detail_serial_number,
                location_id = Iduser

            };
            var httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
            httpWebRequest.Method = "POST";
            var txtToken = GlobarVar.GetToken();
            httpWebRequest.Headers.Add("Authorization", "Bearer " + txtToken);
            // JavaScriptSerializer writes the anonymous object's public properties as a JSON
            // object. A null model property is written as JSON null.
            string _Json = new JavaScriptSerializer().Serialize(postJson);
            Debug.WriteLine(_Json);
            // ContentLength must be the byte count, not the character count. A description of 10
            // characters that includes one "ü" encodes to 11 bytes.
            var data = Encoding.UTF8.GetBytes(_Json);

            // The charset in the content type matches the UTF-8 bytes produced above.
            httpWebRequest.ContentType = "application/json;charset=utf-8";
            // HttpWebRequest raises an exception if the number of bytes written to the request
            // stream differs from this length.
            httpWebRequest.ContentLength = data.Length;

            try
            {
                // Opening the request stream is what connects to the host. A DNS or connection
                // failure throws WebException here, before any reply exists.
                var dataStream = httpWebRequest.GetRequestStream();
                dataStream.Write(data, 0, data.Length);
                // The body must be fully written and the stream closed before GetResponse is called.
                // A failure to connect or write reaches the catch blocks below.
                dataStream.Close();
                HttpWebResponse httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    jsonResult = streamReader.ReadToEnd();
                }
                httpResponse.Close();
                // The success reply is passed through as parsed. Whatever keys the back-end sends
                // are all the caller gets.
                JObject jsonResultObj = JsonConvert.DeserializeObject<JObject>(jsonResult);
                return jsonResultObj;
            }
            catch (WebException ex)
            {
                using (Stream result = Rest.ErrorStream(ex))
                {
                    using (var streamReader = new StreamReader(result))
                    {
                        jsonResult = streamReader.ReadToEnd();
                        Debug.WriteLine(streamReader.ReadToEnd());
                    }
                }

                // The error body is also returned as is, so a back-end rejection and a success
                // differ only in the body's own content.
                JObject jsonResultObj = JsonConvert.DeserializeObject<JObject>(jsonResult);
                return jsonResultObj;
            }
            catch (Exception ex)
            {
                string txt = "Internal Error";
                Debug.WriteLine(txt + ex.Message);
                // Only this path adds Flag false, together with a Message. A caller that checks
                // Flag sees it only when the call failed before any reply was read.
                JObject jsonResultObj = new JObject { { "Message", txt }, { "Flag", false } };

                return jsonResultObj;
            }
        }
        /// <summary>
        /// Posts a consignment receiving. It follows the same request and reply handling as
        /// setProcessReceive.
        /// </summary>
        [HttpPost]
        [ValidateHeaderAntiForgeryToken]
        public JObject setProcessConsignment(ProcessConsignment model)
        {
            var Iduser = User.Identity.GetIdUser();
            var url = prefix + baseUrl + "/api/Process/setConsignmentReceiving";
            string jsonResult = string.Empty;
            // The key differences from setProcessReceive are the number under cons_rcv_no and both
            // data and data_detail_serial_number sent as separate keys. The signed-in user's id
            // again fills location_id.
            var postJson = new
            {
                cons_rcv_no = model.cons_rcv_no,
                date_created = model.date_created,
                supplier_id = model.supplier_id,
                description = model.description,
                data = model.data,
                data_detail_serial_number = model.data_detail_serial_number,
                location_id = Iduser

            };
            var httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
            httpWebRequest.Method = "POST";
            var txtToken = GlobarVar.GetToken();
            httpWebRequest.Headers.Add("Authorization", "Bearer " + txtToken);
            // The body is serialized, logged in debug builds and encoded to UTF-8 before the
            // request is opened, as in the other POST actions.
            string _Json = new JavaScriptSerializer().Serialize(postJson);
            Debug.WriteLine(_Json);
            var data = Encoding.UTF8.GetBytes(_Json);

            httpWebRequest.ContentType = "application/json;charset=utf-8";
            httpWebRequest.ContentLength = data.Length;

            try
            {
                var dataStream = httpWebRequest.GetRequestStream();
                dataStream.Write(data, 0, data.Length);
                dataStream.Close();
                HttpWebResponse httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    jsonResult = streamReader.ReadToEnd();
                }
                httpResponse.Close();
                JObject jsonResultObj = JsonConvert.DeserializeObject<JObject>(jsonResult);
                return jsonResultObj;
            }
            catch (WebException ex)
            {
                using (Stream result = Rest.ErrorStream(ex))
                {
                    using (var streamReader = new StreamReader(result))
                    {
                        jsonResult = streamReader.ReadToEnd();
                        Debug.WriteLine(streamReader.ReadToEnd());
                    }
                }

                // The back-end's error body is returned without Flag, matching setProcessReceive.
                JObject jsonResultObj = JsonConvert.DeserializeObject<JObject>(jsonResult);
                return jsonResultObj;
            }
            catch (Exception ex)
            {
                string txt = "Internal Error";
                Debug.WriteLine(txt + ex.Message);
                JObject jsonResultObj = new JObject { { "Message", txt }, { "Flag", false } };

                return jsonResultObj;
            }
        }
        /// <summary>
        /// Posts manually entered serial numbers against a receiving. It reuses the ProcessReceive
        /// model but sends qty_record, tire_code and data in place of supplier and description.
        /// </summary>
        [HttpPost]
        [ValidateHeaderAntiForgeryToken]
        public JObject setProcessInputSN(ProcessReceive model)
        {
            var Iduser = User.Identity.GetIdUser();
            var url = prefix + baseUrl + "/api/Process/setReceivingInsertManualSerialNumber";
            string jsonResult = string.Empty;
            // The signed-in user's id fills location_id here too. The route
            // setReceivingInsertManualSerialNumber is the only other thing that separates this
            // call from setProcessReceive.
            var postJson = new
            {
                receive_no = model.receive_no,
                date_created = model.date_created,
                qty_record = model.qty_record,
                tire_code = model.tire_code,
                data = model.data,
                location_id = Iduser

            };
            var httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
            httpWebRequest.Method = "POST";
            var txtToken = GlobarVar.GetToken();
            httpWebRequest.Headers.Add("Authorization", "Bearer " + txtToken);
            string _Json = new JavaScriptSerializer().Serialize(postJson);
            Debug.WriteLine(_Json);
            var data = Encoding.UTF8.GetBytes(_Json);

            httpWebRequest.ContentType = "application/json;charset=utf-8";
            httpWebRequest.ContentLength = data.Length;

            try
            {
                var dataStream = httpWebRequest.GetRequestStream();
                dataStream.Write(data, 0, data.Length);
                dataStream.Close();
                HttpWebResponse httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    jsonResult = streamReader.ReadToEnd();
                }
                httpResponse.Close();
                // The success reply is returned unchanged, with no Flag.
                JObject jsonResultObj = JsonConvert.DeserializeObject<JObject>(jsonResult);
                return jsonResultObj;
            }
            catch (WebException ex)
            {
                using (Stream result = Rest.ErrorStream(ex))
                {
                    using (var streamReader = new StreamReader(result))
                    {
                        jsonResult = streamReader.ReadToEnd();
                        Debug.WriteLine(streamReader.ReadToEnd());
                    }
                }

                JObject jsonResultObj = JsonConvert.DeserializeObject<JObject>(jsonResult);
                return jsonResultObj;
            }
            catch (Exception ex)
            {
                string txt = "Internal Error";
                Debug.WriteLine(txt + ex.Message);
                JObject jsonResultObj = new JObject { { "Message", txt }, { "Flag", false } };

                return jsonResultObj;
            }
        }
        /// <summary>
        /// Fetches the tyre register report for a date range, scoped to the signed-in user.
        /// </summary>
        [HttpGet]
        public JObject getProcessRegister(string StartDate,string EndDate)
        {
            var Iduser = User.Identity.GetIdUser();
            // The two dates go through EscapePathSegment, while the user id from the identity is
            // appended as the third segment without that call. For user 7 the path ends in
            // "/{start}/{end}/7".
            var url = prefix + baseUrl + "/api/Report/getRptTireRegister/"+ EscapePathSegment(StartDate) +"/"+ EscapePathSegment(EndDate) +"/" + Iduser;
            var httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
            httpWebRequest.Method = "GET";
            var txtToken = GlobarVar.GetToken();
            httpWebRequest.Headers.Add("Authorization", "Bearer " + txtToken);

            string jsonResult = string.Empty;
            try
            {
                HttpWebResponse httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    jsonResult = streamReader.ReadToEnd();
                }
                httpResponse.Close();
                JObject tData = JsonConvert.DeserializeObject<JObject>(jsonResult);
                // The report result follows the GET convention: the parsed object plus Flag true.
                tData.Add("Flag", true);
                return tData;

            }
            catch (WebException ex)
            {
                using (Stream result = Rest.ErrorStream(ex))
                {
                    using (var streamReader = new StreamReader(result))
                    {
                        jsonResult = streamReader.ReadToEnd();
                        Debug.WriteLine(streamReader.ReadToEnd());
                    }
                }

                // A back-end error body gets Flag false.
                JObject tData = JsonConvert.DeserializeObject<JObject>(jsonResult);
                tData.Add("Flag", false);
                return tData;
            }
            catch (Exception ex)
            {
                string txt = "Internal Error";
                Debug.WriteLine("Error : " + ex.Message);

                JObject tData = new JObject { { "Message", txt } };
                tData.Add("Flag", false);
                return tData;
            }
        }

        /// <summary>
        /// Fetches the same tyre register route as getProcessRegister, but takes no parameters.
        /// </summary>
        [HttpGet]
        public JObject getProcessRegisterAll()
        {
            // The "All" variant sends literal zeros in the date and user slots instead of real
            // values.
            var url = prefix + baseUrl + "/api/Report/getRptTireRegister/0/0/0";
            var httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
            httpWebRequest.Method = "GET";
            var txtToken = GlobarVar.GetToken();
            httpWebRequest.Headers.Add("Authorization", "Bearer " + txtToken);

            string jsonResult = string.Empty;
            try
            {
                HttpWebResponse httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    jsonResult = streamReader.ReadToEnd();
                }
                httpResponse.Close();
                JObject tData = JsonConvert.DeserializeObject<JObject>(jsonResult);
                // The success reply is marked in the same way as the filtered report.
                tData.Add("Flag", true);
                return tData;

            }
            catch (WebException ex)
            {
                using (Stream result = Rest.ErrorStream(ex))
                {
                    using (var streamReader = new StreamReader(result))
                    {
                        jsonResult = streamReader.ReadToEnd();
                        Debug.WriteLine(streamReader.ReadToEnd());
                    }
                }

                // A back-end error body gets Flag false, as in every GET action here.
                JObject tData = JsonConvert.DeserializeObject<JObject>(jsonResult);
                tData.Add("Flag", false);
                return tData;
            }
            catch (Exception ex)
            {
                string txt = "Internal Error";
                Debug.WriteLine("Error : " + ex.Message);

                JObject tData = new JObject { { "Message", txt } };
                tData.Add("Flag", false);
                return tData;
            }
        }


        /// <summary>
        /// Fetches the vehicle register report for a date range. It is built like
        /// getProcessRegister, with the signed-in user's id appended as the last segment.
        /// </summary>
        [HttpGet]
        public JObject getProcessVehicleRegister(string StartDate, string EndDate)
        {
            var Iduser = User.Identity.GetIdUser();
            // As in the tyre register, only the dates are escaped, and Iduser is joined directly.
            var url = prefix + baseUrl + "/api/Report/getRptVehicleRegister/" + EscapePathSegment(StartDate) + "/" + EscapePathSegment(EndDate) + "/" + Iduser;
            var httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
            httpWebRequest.Method = "GET";
            var txtToken = GlobarVar.GetToken();
            httpWebRequest.Headers.Add("Authorization", "Bearer " + txtToken);

            string jsonResult = string.Empty;
            try
            {
                HttpWebResponse httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    jsonResult = streamReader.ReadToEnd();
                }
                httpResponse.Close();
                JObject tData = JsonConvert.DeserializeObject<JObject>(jsonResult);
                // Flag true marks a success reply for the calling script.
                tData.Add("Flag", true);
                return tData;

            }
            catch (WebException ex)
            {
                using (Stream result = Rest.ErrorStream(ex))
                {
                    using (var streamReader = new StreamReader(result))
                    {
                        jsonResult = streamReader.ReadToEnd();
                        Debug.WriteLine(streamReader.ReadToEnd());
                    }
                }

                JObject tData = JsonConvert.DeserializeObject<JObject>(jsonResult);
                tData.Add("Flag", false);
                return tData;
            }
            catch (Exception ex)
            {
                string txt = "Internal Error";
                Debug.WriteLine("Error : " + ex.Message);

                JObject tData = new JObject { { "Message", txt } };
                tData.Add("Flag", false);
                return tData;
            }
        }

        /// <summary>
        /// Calls the vehicle register route with the same literal 0/0/0 segments as
        /// getProcessRegisterAll, so it takes no input.
        /// </summary>
        [HttpGet]
        public JObject getProcessVehicleRegisterAll()
        {
            var url = prefix + baseUrl + "/api/Report/getRptVehicleRegister/0/0/0" ;
            var httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
            httpWebRequest.Method = "GET";
            var txtToken = GlobarVar.GetToken();
            httpWebRequest.Headers.Add("Authorization", "Bearer " + txtToken);

            string jsonResult = string.Empty;
            try
            {
                HttpWebResponse httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    jsonResult = streamReader.ReadToEnd();
                }
                httpResponse.Close();
                JObject tData = JsonConvert.DeserializeObject<JObject>(jsonResult);
                // Flag true on success, as in the other report actions.
                tData.Add("Flag", true);
                return tData;

            }
            catch (WebException ex)
            {
                using (Stream result = Rest.ErrorStream(ex))
                {
                    using (var streamReader = new StreamReader(result))
                    {
                        jsonResult = streamReader.ReadToEnd();
                        Debug.WriteLine(streamReader.ReadToEnd());
                    }
                }

                JObject tData = JsonConvert.DeserializeObject<JObject>(jsonResult);
                // A back-end error body gets Flag false.
                tData.Add("Flag", false);
                return tData;
            }
            catch (Exception ex)
            {
                string txt = "Internal Error";
                Debug.WriteLine("Error : " + ex.Message);

                JObject tData = new JObject { { "Message", txt } };
                tData.Add("Flag", false);
                return tData;
            }
        }



        /// <summary>
        /// Posts a tyre registration. Here location_id comes from the model, and the signed-in
        /// user's id goes in insert_id, unlike the receive posts where the user id fills
        /// location_id.
        /// </summary>
        [HttpPost]
        [ValidateHeaderAntiForgeryToken]
        public JObject setProcessRegister(ProcessRegister model)
        {
            var Iduser = User.Identity.GetIdUser();
            var url = prefix + baseUrl + "/api/Process/setRegister";
            string jsonResult = string.Empty;
            // receive_id, truck_id and position_id are fixed C# strings, so they serialize as the
            // JSON string "0", not the number 0.
            var postJson = new
            {
                receive_id = "0",
                tire_id = model.tire_id,
                date_created = model.date_created,
                rfid =  model.rfid,
                location_id = model.location_id,
                truck_id = "0",
                position_id = "0",
                insert_id = Iduser
            };
            var httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
            httpWebRequest.Method = "POST";
            var txtToken = GlobarVar.GetToken();
            httpWebRequest.Headers.Add("Authorization", "Bearer " + txtToken);
            // In a debug build the exact JSON sent is logged, which shows the fixed "0" fields
            // next to the model values.
            string _Json = new JavaScriptSerializer().Serialize(postJson);
            Debug.WriteLine(_Json);
            var data = Encoding.UTF8.GetBytes(_Json);

            httpWebRequest.ContentType = "application/json;charset=utf-8";
            httpWebRequest.ContentLength = data.Length;

            try
            {
                var dataStream = httpWebRequest.GetRequestStream();
                dataStream.Write(data, 0, data.Length);
                dataStream.Close();
                HttpWebResponse httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    jsonResult = streamReader.ReadToEnd();
                }
                httpResponse.Close();
                JObject jsonResultObj = JsonConvert.DeserializeObject<JObject>(jsonResult);
                // The reply is returned unchanged. A caller can only find a Flag on this action's
                // result after the general catch below.
                return jsonResultObj;
            }
            catch (WebException ex)
            {
                using (Stream result = Rest.ErrorStream(ex))
                {
                    using (var streamReader = new StreamReader(result))
                    {
                        jsonResult = streamReader.ReadToEnd();
                        Debug.WriteLine(streamReader.ReadToEnd());
                    }
                }

                JObject jsonResultObj = JsonConvert.DeserializeObject<JObject>(jsonResult);
                return jsonResultObj;
            }
            catch (Exception ex)
            {
                string txt = "Internal Error";
                Debug.WriteLine(txt + ex.Message);
                // Message and Flag are set together in the initializer, in the same shape as the
                // other POST failures.
                JObject jsonResultObj = new JObject { { "Message", txt }, { "Flag", false } };

                return jsonResultObj;
            }
        }
    }
}
