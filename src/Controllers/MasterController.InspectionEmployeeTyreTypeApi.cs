using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RFID_TMS.Models;
using RFID_TMS.Models.Extensions;
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Security.Claims;
using System.Text;
using System.Web;
using System.Web.Mvc;

namespace RFID_TMS.Controllers
{
    public partial class MasterController : Controller
    {
        [System.Web.Mvc.HttpGet]
        public JObject getMasterSAMReason(string inspect_setup_id)
        {
            //Set the value of the target URL for the operation
            string targetUrl = prefix + baseUrl + "/api/Master/getSAMReason/" + EncodePathSegment(inspect_setup_id);

            //Prepare an HTTP Web Request used to get data via the API
            WebRequest request = WebRequest.Create(targetUrl);
            request.Method = "GET";

            //Add Authorization header for the bearer token which was retrieved from the
            //authentication process
            string tmpToken = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + tmpToken);

            //Prepare an HTTP response to retrieve the JSON results from the operation
            string json = string.Empty;

            //Capture the response of the request
            try
            {
                WebResponse response = request.GetResponse();
                using (Stream stream = response.GetResponseStream())
                {
                    StreamReader streamReader = new StreamReader(stream);
                    json = streamReader.ReadToEnd();
                }
                response.Close();

                // Parse JSON string into JObject
                JObject jRes = JsonConvert.DeserializeObject<JObject>(json);
                jRes.Add("Flag", true);

                return jRes;
            }
            catch (WebException wex)
            {
                //Prepare an HTTP response to retrieve the JSON results from the operation
                using (Stream stream = Rest.ErrorStream(wex))
                using (StreamReader reader = new StreamReader(stream))
                {
                    json = reader.ReadToEnd();
                    Debug.WriteLine(reader.ReadToEnd());
                }
                JObject jRes = JsonConvert.DeserializeObject<JObject>(json);
                jRes.Add("Flag", false);

                return jRes;
            }
            catch (Exception ex)
            {
                string strError = "Internal Error";

                Debug.WriteLine("Error : " + ex.Message);

                JObject jRes = new JObject(new JProperty("Message", strError));
                jRes.Add("Flag", false);

                return jRes;
            }
        }

        [System.Web.Mvc.HttpGet]
        public JObject getMasterSAMInspection(string inspect_setup_id)
        {
            //Set the value of the target URL for the operation
            string targetUrl = prefix + baseUrl + "/api/Master/getSAMInspection/" + EncodePathSegment(inspect_setup_id);

            //Prepare an HTTP Web Request used to get data via the API
            WebRequest request = WebRequest.Create(targetUrl);
            request.Method = "GET";

            //Add Authorization header for the bearer token which was retrieved from the
            //authentication process
            string tmpToken = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + tmpToken);

            //Prepare an HTTP response to retrieve the JSON results from the operation
            string json = string.Empty;

            //Capture the response of the request
            try
            {
                WebResponse response = request.GetResponse();
                using (Stream stream = response.GetResponseStream())
                {
                    StreamReader streamReader = new StreamReader(stream);
                    json = streamReader.ReadToEnd();
                }
                response.Close();

                // Parse JSON string into JObject
                JObject jRes = JsonConvert.DeserializeObject<JObject>(json);
                jRes.Add("Flag", true);

                return jRes;
            }
            catch (WebException wex)
            {
                //Prepare an HTTP response to retrieve the JSON results from the operation
                using (Stream stream = Rest.ErrorStream(wex))
                using (StreamReader reader = new StreamReader(stream))
                {
                    json = reader.ReadToEnd();
                    Debug.WriteLine(reader.ReadToEnd());
                }
                JObject jRes = JsonConvert.DeserializeObject<JObject>(json);
                jRes.Add("Flag", false);

                return jRes;
            }
            catch (Exception ex)
            {
                string strError = "Internal Error";

                Debug.WriteLine("Error : " + ex.Message);

                JObject jRes = new JObject(new JProperty("Message", strError));
                jRes.Add("Flag", false);

                return jRes;
            }
        }

        [System.Web.Mvc.HttpGet]
        public JObject getVehicleType()
        {
            //Set the value of the target URL for the operation
            string targetUrl = prefix + baseUrl + "/api/Master/getVehicleType";

            //Prepare an HTTP Web Request used to get data via the API
            WebRequest request = WebRequest.Create(targetUrl);
            request.Method = "GET";

            //Add Authorization header for the bearer token which was retrieved from the
            //authentication process
            string tmpToken = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + tmpToken);

            //Prepare an HTTP response to retrieve the JSON results from the operation
            string json = string.Empty;

            //Capture the response of the request
            try
            {
                WebResponse response = request.GetResponse();
                using (Stream stream = response.GetResponseStream())
                {
                    StreamReader streamReader = new StreamReader(stream);
                    json = streamReader.ReadToEnd();
                }
                response.Close();

                // Parse JSON string into JObject
                JObject jRes = JsonConvert.DeserializeObject<JObject>(json);
                jRes.Add("Flag", true);

                return jRes;
            }
            catch (WebException wex)
            {
                //Prepare an HTTP response to retrieve the JSON results from the operation
                using (Stream stream = Rest.ErrorStream(wex))
                using (StreamReader reader = new StreamReader(stream))
                {
                    json = reader.ReadToEnd();
                    Debug.WriteLine(reader.ReadToEnd());
                }
                JObject jRes = JsonConvert.DeserializeObject<JObject>(json);
                jRes.Add("Flag", false);

                return jRes;
            }
            catch (Exception ex)
            {
                string strError = "Internal Error";

                Debug.WriteLine("Error : " + ex.Message);

                JObject jRes = new JObject(new JProperty("Message", strError));
                jRes.Add("Flag", false);

                return jRes;
            }
        }

        [System.Web.Mvc.HttpGet]
        public JObject getLocationType()
        {
            //Set the value of the target URL for the operation
            string targetUrl = prefix + baseUrl + "/api/Master/getLocationType";

            //Prepare an HTTP Web Request used to get data via the API
            WebRequest request = WebRequest.Create(targetUrl);
            request.Method = "GET";

            //Add Authorization header for the bearer token which was retrieved from the
            //authentication process
            string tmpToken = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + tmpToken);

            //Prepare an HTTP response to retrieve the JSON results from the operation
            string json = string.Empty;

            //Capture the response of the request
            try
            {
                WebResponse response = request.GetResponse();
                using (Stream stream = response.GetResponseStream())
                {
                    StreamReader streamReader = new StreamReader(stream);
                    json = streamReader.ReadToEnd();
                }
                response.Close();

                // Parse JSON string into JObject
                JObject jRes = JsonConvert.DeserializeObject<JObject>(json);
                jRes.Add("Flag", true);

                return jRes;
            }
            catch (WebException wex)
            {
                //Prepare an HTTP response to retrieve the JSON results from the operation
                using (Stream stream = Rest.ErrorStream(wex))
                using (StreamReader reader = new StreamReader(stream))
                {
                    json = reader.ReadToEnd();
                    Debug.WriteLine(reader.ReadToEnd());
                }
                JObject jRes = JsonConvert.DeserializeObject<JObject>(json);
                jRes.Add("Flag", false);

                return jRes;
            }
            catch (Exception ex)
            {
                string strError = "Internal Error";

                Debug.WriteLine("Error : " + ex.Message);

                JObject jRes = new JObject(new JProperty("Message", strError));
                jRes.Add("Flag", false);

                return jRes;
            }
        }

        [System.Web.Mvc.HttpGet]
        public JObject getLookUpEPC(string tire_id, string request_term)
        {
            //Set the value of the target URL for the operation
            string targetUrl = prefix + baseUrl + "/api/Master/getLookupEPC/"+ EncodePathSegment(tire_id) + "/"+ EncodePathSegment(request_term);

            //Prepare an HTTP Web Request used to get data via the API
            WebRequest request = WebRequest.Create(targetUrl);
            request.Method = "GET";

            //Add Authorization header for the bearer token which was retrieved from the
            //authentication process
            string tmpToken = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + tmpToken);

            //Prepare an HTTP response to retrieve the JSON results from the operation
            string json = string.Empty;

            //Capture the response of the request
            try
            {
                WebResponse response = request.GetResponse();
                using (Stream stream = response.GetResponseStream())
                {
                    StreamReader streamReader = new StreamReader(stream);
                    json = streamReader.ReadToEnd();
                }
                response.Close();

                // Parse JSON string into JObject
                JObject jRes = JsonConvert.DeserializeObject<JObject>(json);
                jRes.Add("Flag", true);

                return jRes;
            }
            catch (WebException wex)
            {
                //Prepare an HTTP response to retrieve the JSON results from the operation
                using (Stream stream = Rest.ErrorStream(wex))
                using (StreamReader reader = new StreamReader(stream))
                {
                    json = reader.ReadToEnd();
                    Debug.WriteLine(reader.ReadToEnd());
                }
                JObject jRes = JsonConvert.DeserializeObject<JObject>(json);
                jRes.Add("Flag", false);

                return jRes;
            }
            catch (Exception ex)
            {
                string strError = "Internal Error";

                Debug.WriteLine("Error : " + ex.Message);

                JObject jRes = new JObject(new JProperty("Message", strError));
                jRes.Add("Flag", false);

                return jRes;
            }
        }

        [System.Web.Mvc.HttpGet]
        public JObject getLookUpEPCVehicle(string vehicle_id , string request_term)
        {
            //Set the value of the target URL for the operation
            string targetUrl = prefix + baseUrl + "/api/Master/getLookupEPCVhc/" + EncodePathSegment(vehicle_id) + "/" + EncodePathSegment(request_term);

            //Prepare an HTTP Web Request used to get data via the API
            WebRequest request = WebRequest.Create(targetUrl);
            request.Method = "GET";

            //Add Authorization header for the bearer token which was retrieved from the
            //authentication process
            string tmpToken = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + tmpToken);

            //Prepare an HTTP response to retrieve the JSON results from the operation
            string json = string.Empty;

            //Capture the response of the request
            try
            {
                WebResponse response = request.GetResponse();
                using (Stream stream = response.GetResponseStream())
                {
                    StreamReader streamReader = new StreamReader(stream);
                    json = streamReader.ReadToEnd();
                }
                response.Close();

                // Parse JSON string into JObject
                JObject jRes = JsonConvert.DeserializeObject<JObject>(json);
                jRes.Add("Flag", true);

                return jRes;
            }
            catch (WebException wex)
            {
                //Prepare an HTTP response to retrieve the JSON results from the operation
                using (Stream stream = Rest.ErrorStream(wex))
                using (StreamReader reader = new StreamReader(stream))
                {
                    json = reader.ReadToEnd();
                    Debug.WriteLine(reader.ReadToEnd());
                }
                JObject jRes = JsonConvert.DeserializeObject<JObject>(json);
                jRes.Add("Flag", false);

                return jRes;
            }
            catch (Exception ex)
            {
                string strError = "Internal Error";

                Debug.WriteLine("Error : " + ex.Message);

                JObject jRes = new JObject(new JProperty("Message", strError));
                jRes.Add("Flag", false);

                return jRes;
            }
        }

        [System.Web.Mvc.HttpGet]
        public JObject getTireStatus()
        {
            //Set the value of the target URL for the operation
            string targetUrl = prefix + baseUrl + "/api/Master/getTireStatus";

            //Prepare an HTTP Web Request used to get data via the API
            WebRequest request = WebRequest.Create(targetUrl);
            request.Method = "GET";

            //Add Authorization header for the bearer token which was retrieved from the
            //authentication process
            string tmpToken = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + tmpToken);

            //Prepare an HTTP response to retrieve the JSON results from the operation
            string json = string.Empty;

            //Capture the response of the request
            try
            {
                WebResponse response = request.GetResponse();
                using (Stream stream = response.GetResponseStream())
                {
                    StreamReader streamReader = new StreamReader(stream);
                    json = streamReader.ReadToEnd();
                }
                response.Close();

                // Parse JSON string into JObject
                JObject jRes = JsonConvert.DeserializeObject<JObject>(json);
                jRes.Add("Flag", true);

                return jRes;
            }
            catch (WebException wex)
            {
                //Prepare an HTTP response to retrieve the JSON results from the operation
                using (Stream stream = Rest.ErrorStream(wex))
                using (StreamReader reader = new StreamReader(stream))
                {
                    json = reader.ReadToEnd();
                    Debug.WriteLine(reader.ReadToEnd());
                }
                JObject jRes = JsonConvert.DeserializeObject<JObject>(json);
                jRes.Add("Flag", false);

                return jRes;
            }
            catch (Exception ex)
            {
                string strError = "Internal Error";

                Debug.WriteLine("Error : " + ex.Message);

                JObject jRes = new JObject(new JProperty("Message", strError));
                jRes.Add("Flag", false);

                return jRes;
            }
        }

        [System.Web.Mvc.HttpGet]
        public JObject getTireByVehicle(string vehicle_id)
        {
            //Set the value of the target URL for the operation
            string targetUrl = prefix + baseUrl + "/api/Master/getTireByVehicle/" + EncodePathSegment(vehicle_id) + "/";

            //Prepare an HTTP Web Request used to get data via the API
            WebRequest request = WebRequest.Create(targetUrl);
            request.Method = "GET";

            //Add Authorization header for the bearer token which was retrieved from the
            //authentication process
            string tmpToken = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + tmpToken);

            //Prepare an HTTP response to retrieve the JSON results from the operation
            string json = string.Empty;

            //Capture the response of the request
            try
            {
                WebResponse response = request.GetResponse();
                using (Stream stream = response.GetResponseStream())
                {
                    StreamReader streamReader = new StreamReader(stream);
                    json = streamReader.ReadToEnd();
                }
                response.Close();

                // Parse JSON string into JObject
                JObject jRes = JsonConvert.DeserializeObject<JObject>(json);
                jRes.Add("Flag", true);

                return jRes;
            }
            catch (WebException wex)
            {
                //Prepare an HTTP response to retrieve the JSON results from the operation
                using (Stream stream = Rest.ErrorStream(wex))
                using (StreamReader reader = new StreamReader(stream))
                {
                    json = reader.ReadToEnd();
                    Debug.WriteLine(reader.ReadToEnd());
                }
                JObject jRes = JsonConvert.DeserializeObject<JObject>(json);
                jRes.Add("Flag", false);

                return jRes;
            }
            catch (Exception ex)
            {
                string strError = "Internal Error";

                Debug.WriteLine("Error : " + ex.Message);

                JObject jRes = new JObject(new JProperty("Message", strError));
                jRes.Add("Flag", false);

                return jRes;
            }
        }

        [System.Web.Mvc.HttpGet]
        public JObject getListTyreFromCWH(string brand_id)
        {
            //Set the value of the target URL for the operation
            string targetUrl = prefix + baseUrl + "/api/Master/getTireFromConsWH/"+ EncodePathSegment(brand_id);

            //Prepare an HTTP Web Request used to get data via the API
            WebRequest request = WebRequest.Create(targetUrl);
            request.Method = "GET";

            //Add Authorization header for the bearer token which was retrieved from the
            //authentication process
            string tmpToken = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + tmpToken);

            //Prepare an HTTP response to retrieve the JSON results from the operation
            string json = string.Empty;

            //Capture the response of the request
            try
            {
                WebResponse response = request.GetResponse();
                using (Stream stream = response.GetResponseStream())
                {
                    StreamReader streamReader = new StreamReader(stream);
                    json = streamReader.ReadToEnd();
                }
                response.Close();

                // Parse JSON string into JObject
                JObject jRes = JsonConvert.DeserializeObject<JObject>(json);
                jRes.Add("Flag", true);

                return jRes;
            }
            catch (WebException wex)
            {
                //Prepare an HTTP response to retrieve the JSON results from the operation
                using (Stream stream = Rest.ErrorStream(wex))
                using (StreamReader reader = new StreamReader(stream))
                {
                    json = reader.ReadToEnd();
                    Debug.WriteLine(reader.ReadToEnd());
                }
                JObject jRes = JsonConvert.DeserializeObject<JObject>(json);
                jRes.Add("Flag", false);

                return jRes;
            }
            catch (Exception ex)
            {
                string strError = "Internal Error";

                Debug.WriteLine("Error : " + ex.Message);

                JObject jRes = new JObject(new JProperty("Message", strError));
                jRes.Add("Flag", false);

                return jRes;
            }
        }

        [System.Web.Mvc.HttpPost]
        [ValidateHeaderAntiForgeryToken]
        public JObject SetEmployee(MasterEmployee model)
        {
            var tmpIDUser = User.Identity.GetIdUser();

            string tmpToken = "";
            string targetUrl = prefix + baseUrl + "/api/Master/setEmployee";
            string json = string.Empty;

            var data = new
            {
                emp_id = model.emp_id,
                emp_name = model.emp_name,
                emp_address = model.emp_address,
                emp_pos_code = model.emp_pos_code,
                emp_phone = model.emp_phone,
                department_id = model.department_id,
                emp_email = model.emp_email,
                emp_is_active = model.emp_is_active,
                user_id = tmpIDUser
            };

            WebRequest request = WebRequest.Create(targetUrl);
            request.Method = "POST";
            //Add Authorization header for the bearer token which was retrieved from the
            //authentication process
            tmpToken = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + tmpToken);

            var serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
            string jsonString = serializer.Serialize(data);
            Debug.WriteLine(jsonString);
            Byte[] byteArray = Encoding.UTF8.GetBytes(jsonString);

            request.ContentType = "application/json;charset=utf-8";
            request.ContentLength = byteArray.Length;
            try
            {
                Stream datastream = request.GetRequestStream();
                datastream.Write(byteArray, 0, byteArray.Length);
                datastream.Close();

                //Capture the response of the request
                WebResponse response = request.GetResponse();
                using (Stream stream = response.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(stream);
                    json = reader.ReadToEnd();
                }
                response.Close();

                // Parse JSON string into JObject
                JObject jRes = JsonConvert.DeserializeObject<JObject>(json);

                return jRes;
            }
            catch (WebException wex)
            {
                //Prepare an HTTP response to retrieve the JSON results from the operation
                using (Stream stream = Rest.ErrorStream(wex))
                using (StreamReader reader = new StreamReader(stream))
                {
                    json = reader.ReadToEnd();
                    Debug.WriteLine(reader.ReadToEnd());
                }
                JObject jRes = JsonConvert.DeserializeObject<JObject>(json);

                return jRes;
            }
            catch (Exception ex)
            {
                string strError = "Internal Error";

                Debug.WriteLine(strError + ex.Message);

                JObject jRes = new JObject { { "Message", strError }, { "Flag", false } };

                return jRes;
            }
        }

        [System.Web.Mvc.HttpGet]
        public JObject getEmployees()
        {
            //Set the value of the target URL for the operation
            string targetUrl = prefix + baseUrl + "/api/Master/getEmployees";

            //Prepare an HTTP Web Request used to get data via the API
            WebRequest request = WebRequest.Create(targetUrl);
            request.Method = "GET";

            //Add Authorization header for the bearer token which was retrieved from the
            //authentication process
            string tmpToken = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + tmpToken);

            //Prepare an HTTP response to retrieve the JSON results from the operation
            string json = string.Empty;

            //Capture the response of the request
            try
            {
                WebResponse response = request.GetResponse();
                using (Stream stream = response.GetResponseStream())
                {
                    StreamReader streamReader = new StreamReader(stream);
                    json = streamReader.ReadToEnd();
                }
                response.Close();

                // Parse JSON string into JObject
                JObject jRes = JsonConvert.DeserializeObject<JObject>(json);
                jRes.Add("Flag", true);

                return jRes;
            }
            catch (WebException wex)
            {
                //Prepare an HTTP response to retrieve the JSON results from the operation
                using (Stream stream = Rest.ErrorStream(wex))
                using (StreamReader reader = new StreamReader(stream))
                {
                    json = reader.ReadToEnd();
                    Debug.WriteLine(reader.ReadToEnd());
                }
                JObject jRes = JsonConvert.DeserializeObject<JObject>(json);
                jRes.Add("Flag", false);

                return jRes;
            }
            catch (Exception ex)
            {
                string strError = "Internal Error";

                Debug.WriteLine("Error : " + ex.Message);

                JObject jRes = new JObject(new JProperty("Message", strError));
                jRes.Add("Flag", false);

                return jRes;
            }
        }

        [System.Web.Mvc.HttpPost]
        [ValidateHeaderAntiForgeryToken]
        public JObject DeleteEmployee(string emp_id)
        {
            var tmpIDUser = User.Identity.GetIdUser();

            string tmpToken = "";
            string targetUrl = prefix + baseUrl + "/api/Master/deleteEmployee";
            string json = string.Empty;

            var data = new
            {
                emp_id = emp_id,
                user_id = tmpIDUser
            };

            WebRequest request = WebRequest.Create(targetUrl);
            request.Method = "POST";
            //Add Authorization header for the bearer token which was retrieved from the
            //authentication process
            tmpToken = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + tmpToken);

            var serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
            string jsonString = serializer.Serialize(data);
            Debug.WriteLine(jsonString);
            Byte[] byteArray = Encoding.UTF8.GetBytes(jsonString);

            request.ContentType = "application/json;charset=utf-8";
            request.ContentLength = byteArray.Length;
            try
            {
                Stream datastream = request.GetRequestStream();
                datastream.Write(byteArray, 0, byteArray.Length);
                datastream.Close();

                //Capture the response of the request
                WebResponse response = request.GetResponse();
                using (Stream stream = response.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(stream);
                    json = reader.ReadToEnd();
                }
                response.Close();

                // Parse JSON string into JObject
                JObject jRes = JsonConvert.DeserializeObject<JObject>(json);

                return jRes;
            }
            catch (WebException wex)
            {
                //Prepare an HTTP response to retrieve the JSON results from the operation
                using (Stream stream = Rest.ErrorStream(wex))
                using (StreamReader reader = new StreamReader(stream))
                {
                    json = reader.ReadToEnd();
                    Debug.WriteLine(reader.ReadToEnd());
                }
                JObject jRes = JsonConvert.DeserializeObject<JObject>(json);

                return jRes;
            }
            catch (Exception ex)
            {
                string strError = "Internal Error";

                Debug.WriteLine(strError + ex.Message);

                JObject jRes = new JObject { { "Message", strError }, { "Flag", false } };

                return jRes;
            }
        }

        [System.Web.Mvc.HttpPost]
        [ValidateHeaderAntiForgeryToken]
        public JObject SetTyreType(MasterTyreType model)
        {
            var tmpIDUser = User.Identity.GetIdUser();

            string tmpToken = "";
            string targetUrl = prefix + baseUrl + "/api/Master/setTyreType";
            string json = string.Empty;

            var data = new
            {
                tire_type_id = model.tire_type_id,
                tire_type_name = model.tire_type_name,
                user_id = tmpIDUser
            };

            WebRequest request = WebRequest.Create(targetUrl);
            request.Method = "POST";
            //Add Authorization header for the bearer token which was retrieved from the
            //authentication process
            tmpToken = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + tmpToken);

            var serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
            string jsonString = serializer.Serialize(data);
            Debug.WriteLine(jsonString);
            Byte[] byteArray = Encoding.UTF8.GetBytes(jsonString);

            request.ContentType = "application/json;charset=utf-8";
            request.ContentLength = byteArray.Length;
            try
            {
                Stream datastream = request.GetRequestStream();
                datastream.Write(byteArray, 0, byteArray.Length);
                datastream.Close();

                //Capture the response of the request
                WebResponse response = request.GetResponse();
                using (Stream stream = response.GetResponseStream())
                {
                    StreamReader reader = new StreamReader(stream);
                    json = reader.ReadToEnd();
                }
                response.Close();

                // Parse JSON string into JObject
                JObject jRes = JsonConvert.DeserializeObject<JObject>(json);

                return jRes;
            }
            catch (WebException wex)
            {
                //Prepare an HTTP response to retrieve the JSON results from the operation
                using (Stream stream = Rest.ErrorStream(wex))
                using (StreamReader reader = new StreamReader(stream))
                {
                    json = reader.ReadToEnd();
                    Debug.WriteLine(reader.ReadToEnd());
                }
                JObject jRes = JsonConvert.DeserializeObject<JObject>(json);

                return jRes;
            }
            catch (Exception ex)
            {
                string strError = "Internal Error";

                Debug.WriteLine(strError + ex.Message);

                JObject jRes = new JObject { { "Message", strError }, { "Flag", false } };

                return jRes;
            }
        }

        [System.Web.Mvc.HttpGet]
        public JObject getTyreType()
        {
            //Set the value of the target URL for the operation
            string targetUrl = prefix + baseUrl + "/api/Master/getTyreType";

            //Prepare an HTTP Web Request used to get data via the API
            WebRequest request = WebRequest.Create(targetUrl);
            request.Method = "GET";

            //Add Authorization header for the bearer token which was retrieved from the
            //authentication process
            string tmpToken = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + tmpToken);

            //Prepare an HTTP response to retrieve the JSON results from the operation
            string json = string.Empty;

            //Capture the response of the request
            try
            {
                WebResponse response = request.GetResponse();
                using (Stream stream = response.GetResponseStream())
                {
                    StreamReader streamReader = new StreamReader(stream);
                    json = streamReader.ReadToEnd();
                }
                response.Close();

                // Parse JSON string into JObject
                JObject jRes = JsonConvert.DeserializeObject<JObject>(json);
                jRes.Add("Flag", true);

                return jRes;
            }
            catch (WebException wex)
            {
                //Prepare an HTTP response to retrieve the JSON results from the operation
                using (Stream stream = Rest.ErrorStream(wex))
                using (StreamReader reader = new StreamReader(stream))
                {
                    json = reader.ReadToEnd();
                    Debug.WriteLine(reader.ReadToEnd());
                }
                JObject jRes = JsonConvert.DeserializeObject<JObject>(json);
                jRes.Add("Flag", false);

                return jRes;
            }
            catch (Exception ex)
            {
                string strError = "Internal Error";

                Debug.WriteLine("Error : " + ex.Message);

                JObject jRes = new JObject(new JProperty("Message", strError));
                jRes.Add("Flag", false);

                return jRes;
            }
        }
    }
}
