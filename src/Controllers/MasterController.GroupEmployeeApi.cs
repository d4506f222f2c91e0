/*
 * Relays group, group-employee and yearly stock-location report calls from this MVC controller to
 * a remote REST service under /api/Master, and returns the service's JSON body to the caller as a
 * JObject. Every action builds its URL from the prefix and baseUrl settings, attaches a bearer
 * token from GlobarVar.GetToken, and reads the whole response as text before parsing it. The four
 * GET actions add a boolean Flag to the result, true on success and false on an HTTP error status,
 * while the two POST actions pass the service body through unchanged. Every action turns any other
 * exception into a fixed Internal Error object. The POST actions are guarded by the nested
 * header-based anti-forgery filter, so clients must send the token in a request header.
 */
using System;
using System.Configuration;
using System.Data.SqlClient;
using System.Net;
using System.Security.Claims;
using System.Text;
using System.Web;
using System.Web.Helpers;
using System.Web.Mvc;
using System.Web.Security;
using RFID_TMS.Dal;
using RFID_TMS.Models;
using RFID_TMS.Models.Extensions;
using System.Diagnostics;
using Newtonsoft.Json.Linq;
using System.IO;
using Newtonsoft.Json;
using Dapper;

namespace RFID_TMS.Controllers
{
    public partial class MasterController : Controller
    {
        /// <summary>
        /// prefix is joined directly in front of baseUrl with no separator, so together they must
        /// spell the scheme and host that each /api/Master path is appended to. These settings are
        /// read again whenever a controller instance is created.
        /// </summary>
        private string baseUrl = ConfigurationManager.AppSettings["baseurl"];
        private string prefix = ConfigurationManager.AppSettings["prefix"];
        private string pathDir = ConfigurationManager.AppSettings["pathdir"];
        /// <summary>
        /// ConnectionStrings returns null for an absent name, so a missing DefaultConnection entry
        /// makes ToString throw while the controller is being constructed, before any action runs.
        /// </summary>
        private string con = ConfigurationManager.ConnectionStrings["DefaultConnection"].ToString();
        private MTSContext db = new MTSContext();
        private int sessionTime = 60;

        /// <summary>
        /// Fetches groups for one location. location_id is passed through EncodePathSegment and
        /// appended as the last path segment rather than as a query string.
        /// </summary>
        [HttpGet]
        public JObject getGroupsFilterLocation(string location_id)
        {
            string url = prefix + baseUrl + "/api/Master/getGroupsFilter/" + EncodePathSegment(location_id);
            var httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
            httpWebRequest.Method = "GET";
            var token = GlobarVar.GetToken();
            httpWebRequest.Headers.Add("Authorization", "Bearer " + token);
            var result = string.Empty;

            try
            {
                // GetResponse throws WebException for non-success HTTP statuses, which sends
                // service error bodies to the handler below instead of through this block.
                var response = httpWebRequest.GetResponse();
                using (var stream = response.GetResponseStream())
                {
                    var reader = new StreamReader(stream);
                    result = reader.ReadToEnd();
                }
                response.Close();
                // If the body is empty, DeserializeObject returns null and the Add below throws.
                // Because that happens inside this try, the general catch turns it into the
                // Internal Error result. The same happens if the service already sent a Flag
                // property, since JObject.Add rejects a duplicate name.
                var res = JsonConvert.DeserializeObject<JObject>(result);
                res.Add("Flag", true);
                return res;
            }
            catch (WebException webEx)
            {
                // The error body is read through Rest.ErrorStream and parsed like a success body,
                // so the caller sees the service's own error fields plus Flag false. This clause
                // must stay ahead of the general catch, which would otherwise make it unreachable.
                using (var stream = Rest.ErrorStream(webEx))
                {
                    using (var reader = new StreamReader(stream))
                    {
                        result = reader.ReadToEnd();
                        Debug.WriteLine(reader.ReadToEnd());
                    }
                }
                // Parsing and Add here sit outside any try, so an empty or non-JSON error body
                // throws out of the action instead of producing the Internal Error result.
                var res = JsonConvert.DeserializeObject<JObject>(result);
                res.Add("Flag", false);
                return res;
            }
            catch (Exception ex)
            {
                // Any other failure yields {"Message":"Internal Error","Flag":false}. The
                // exception text goes only to Debug output.
                var error = "Internal Error";
                Debug.WriteLine("Error : " + ex.Message);
                var resjson = new JObject { { "Message", error } };
                resjson.Add("Flag", false);
                return resjson;
            }
        }

        /// <summary>
        /// Posts a group-employee assignment. The creator id comes from the signed-in identity
        /// rather than from a request parameter, so the request parameters cannot set it.
        /// </summary>
        [HttpPost]
        [ValidateHeaderAntiForgeryToken]
        public JObject SetGroupEmployee(string group_id, string dataEmp, string date_created)
        {
            var created_by = User.Identity.GetIdUser();


            var url = prefix + baseUrl + "/api/Master/setGroupEmployee";

            var result = string.Empty;

            // JavaScriptSerializer uses the anonymous type's property names as JSON keys, so
            // renaming a local here renames the field the service receives. dataEmp is a string,
            // so any JSON text it holds is sent as an escaped string: "[1,2]" arrives as
            // "dataEmp":"[1,2]", not as an array.
            var body = new
            {
                group_id,
                dataEmp,
                date_created,
                created_by
            };

            var httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
            httpWebRequest.Method = "POST";
            var token = GlobarVar.GetToken();
            httpWebRequest.Headers.Add("Authorization", "Bearer " + token);
            var jsserializer = new System.Web.Script.Serialization.JavaScriptSerializer();
            var json = jsserializer.Serialize(body);
            Debug.WriteLine(json);
            // ContentLength must be the UTF-8 byte count, not the character count, and it must be
            // set before GetRequestStream. For example, "é" is one character but two bytes.
            var bytes = Encoding.UTF8.GetBytes(json);
            httpWebRequest.ContentType = "application/json;charset=utf-8";
            httpWebRequest.ContentLength = bytes.Length;
            try
            {
                // Opening the request stream is inside the try, so connection failures here also
                // reach the WebException handler.
                var requestStream = httpWebRequest.GetRequestStream();
                requestStream.Write(bytes, 0, bytes.Length);
                requestStream.Close();

                var response = httpWebRequest.GetResponse();
                using (var stream = response.GetResponseStream())
                {
                    var reader = new StreamReader(stream);
                    result = reader.ReadToEnd();
                }
                response.Close();
                // No Flag is added on this path or on the WebException path. The caller gets
                // exactly what the service returned, and only the general catch supplies Flag
                // false.
                var res = JsonConvert.DeserializeObject<JObject>(result);
                return res;
            }
            catch (WebException webEx)
            {
                using (var stream = Rest.ErrorStream(webEx))
                {
                    using (var reader = new StreamReader(stream))
                    {
                        result = reader.ReadToEnd();
                        Debug.WriteLine(reader.ReadToEnd());
                    }
                }
                var res = JsonConvert.DeserializeObject<JObject>(result);
                return res;
            }
            catch (Exception ex)
            {
                var error = "Internal Error";
                Debug.WriteLine(error + ex.Message);
                var resjson = new JObject { { "Message", error }, { "Flag", false } };
                return resjson;
            }

        }  

        /// <summary>
        /// Lists group-employee records for the signed-in user. The user's own id, not a parameter,
        /// forms the last path segment. Otherwise it follows the same request and Flag rules as
        /// getGroupsFilterLocation.
        /// </summary>
        [HttpGet]
        public JObject getGroupEmployee()
        {
            var created_by = User.Identity.GetIdUser();
            var url = prefix + baseUrl + "/api/Master/getGroupEmployee/" + EncodePathSegment(created_by);
            var httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
            httpWebRequest.Method = "GET";
            var token = GlobarVar.GetToken();
            httpWebRequest.Headers.Add("Authorization", "Bearer " + token);
            var result = string.Empty;
            
            try
            {
                var response = httpWebRequest.GetResponse();
                using (var stream = response.GetResponseStream())
                {
                    var reader = new StreamReader(stream);
                    result = reader.ReadToEnd();
                }
                response.Close();
                var res = JsonConvert.DeserializeObject<JObject>(result);
                res.Add("Flag", true);
                return res;
            }
            catch (WebException webEx)
            {
                using (var stream = Rest.ErrorStream(webEx))
                {
                    using (var reader = new StreamReader(stream))
                    {
                        result = reader.ReadToEnd();
                        Debug.WriteLine(reader.ReadToEnd());
                    }
                }
                var res = JsonConvert.DeserializeObject<JObject>(result);
                res.Add("Flag", false);
                return res;
            }
            catch (Exception ex)
            {
                var error = "Internal Error";
                Debug.WriteLine("Error : " + ex.Message);
                var resjson = new JObject { { "Message", error } };
                resjson.Add("Flag", false);
                return resjson;
            }
        }

        /// <summary>
        /// Follows the same flow as SetGroupEmployee against the deleteGroupEmployee endpoint. The
        /// extra flag value is copied into the body as a string beside group_id, dataEmp,
        /// date_created and created_by.
        /// </summary>
        [HttpPost]
        [ValidateHeaderAntiForgeryToken]
        public JObject DeleteGroupEmployee(string group_id,string dataEmp, string date_created, string flag)
        {
            var created_by = User.Identity.GetIdUser();

            var url = prefix + baseUrl + "/api/Master/deleteGroupEmployee";

            var result = string.Empty;

            var body = new
            {
                group_id,
                dataEmp,
                date_created,
                flag,
                created_by
            };

            var httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
            httpWebRequest.Method = "POST";
            var token = GlobarVar.GetToken();
            httpWebRequest.Headers.Add("Authorization", "Bearer " + token);
            var jsserializer = new System.Web.Script.Serialization.JavaScriptSerializer();
            var json = jsserializer.Serialize(body);
            Debug.WriteLine(json);
            var bytes = Encoding.UTF8.GetBytes(json);
            httpWebRequest.ContentType = "application/json;charset=utf-8";
            httpWebRequest.ContentLength = bytes.Length;
            try
            {
                var requestStream = httpWebRequest.GetRequestStream();
                requestStream.Write(bytes, 0, bytes.Length);
                requestStream.Close();

                var response = httpWebRequest.GetResponse();
                using (var stream = response.GetResponseStream())
                {
                    var reader = new StreamReader(stream);
                    result = reader.ReadToEnd();
                }
                response.Close();
                var res = JsonConvert.DeserializeObject<JObject>(result);
                return res;
            }
            catch (WebException webEx)
            {
                using (var stream = Rest.ErrorStream(webEx))
                {
                    using (var reader = new StreamReader(stream))
                    {
                        result = reader.ReadToEnd();
                        Debug.WriteLine(reader.ReadToEnd());
                    }
                }
                var res = JsonConvert.DeserializeObject<JObject>(result);
                return res;
            }
            catch (Exception ex)
            {
                var error = "Internal Error";
                Debug.WriteLine(error + ex.Message);
                var resjson = new JObject { { "Message", error }, { "Flag", false } };
                return resjson;
            }
        }

       /// <summary>
       /// Fetches one group's details. group_id is passed through EncodePathSegment into the path,
       /// and the result gets the same Flag handling as the other GET actions.
       /// </summary>
       [HttpGet]
        public JObject getGroupEmployeeDetail(string group_id)
        {
            var url = prefix + baseUrl + "/api/Master/getGroupEmployeeDetail/"+EncodePathSegment(group_id);
            var httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
            httpWebRequest.Method = "GET";
            var token = GlobarVar.GetToken();
            httpWebRequest.Headers.Add("Authorization", "Bearer " + token);
            var result = string.Empty;

            try
            {
                var response = httpWebRequest.GetResponse();
                using (var stream = response.GetResponseStream())
                {
                    var reader = new StreamReader(stream);
                    result = reader.ReadToEnd();
                }
                response.Close();
                var res = JsonConvert.DeserializeObject<JObject>(result);
                res.Add("Flag", true);
                return res;
            }
            catch (WebException webEx)
            {
                using (var stream = Rest.ErrorStream(webEx))
                {
                    using (var reader = new StreamReader(stream))
                    {
                        result = reader.ReadToEnd();
                        Debug.WriteLine(reader.ReadToEnd());
                    }
                }
                var res = JsonConvert.DeserializeObject<JObject>(result);
                res.Add("Flag", false);
                return res;
            }
            catch (Exception ex)
            {
                var error = "Internal Error";
                Debug.WriteLine("Error : " + ex.Message);
                var resjson = new JObject { { "Message", error } };
                resjson.Add("Flag", false);
                return resjson;
            }
        }

        /// <summary>
        /// Requests the stock-location report for a year given as a string. The value is not parsed
        /// here, so any text reaches the service as the path segment, and a service error body
        /// comes back with Flag false.
        /// </summary>
        [HttpGet]
        public JObject RptStockLocationUtility(string year)
        {
            var url = prefix + baseUrl + "/api/Master/RptStockLocationUtility/" + EncodePathSegment(year);
            var httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
            httpWebRequest.Method = "GET";
            var token = GlobarVar.GetToken();
            httpWebRequest.Headers.Add("Authorization", "Bearer " + token);
            var result = string.Empty;

            try
            {
                var response = httpWebRequest.GetResponse();
                using (var stream = response.GetResponseStream())
                {
                    var reader = new StreamReader(stream);
                    result = reader.ReadToEnd();
                }
                response.Close();
                var res = JsonConvert.DeserializeObject<JObject>(result);
                res.Add("Flag", true);
                return res;
            }
            catch (WebException webEx)
            {
                using (var stream = Rest.ErrorStream(webEx))
                {
                    using (var reader = new StreamReader(stream))
                    {
                        result = reader.ReadToEnd();
                        Debug.WriteLine(reader.ReadToEnd());
                    }
                }
                var res = JsonConvert.DeserializeObject<JObject>(result);
                res.Add("Flag", false);
                return res;
            }
            catch (Exception ex)
            {
                var error = "Internal Error";
                Debug.WriteLine("Error : " + ex.Message);
                var resjson = new JObject { { "Message", error } };
                resjson.Add("Flag", false);
                return resjson;
            }
        }

        /// <summary>
        /// Authorization filter that checks the anti-forgery pair from a cookie and a request
        /// header instead of a form field, which lets script clients posting JSON pass the check.
        /// Inherited is true and AllowMultiple is false, so one instance placed on a controller
        /// class covers all its actions.
        /// </summary>
        [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
        public sealed class ValidateHeaderAntiForgeryTokenAttribute : FilterAttribute, IAuthorizationFilter
        {
            public void OnAuthorization(System.Web.Mvc.AuthorizationContext filterContext)
            {
                if (filterContext == null)
                {
                    throw new ArgumentNullException("filterContext");
                }
                var httpContext = filterContext.HttpContext;
                // A missing cookie passes null. AntiForgery.Validate then throws, as it does for
                // an absent or mismatched header token, and the exception stops the request before
                // the action runs.
                var cookie = httpContext.Request.Cookies[AntiForgeryConfig.CookieName];
                // The header name matches the default hidden-field name for the token, so a page
                // can copy that field's value into the header of its request.
                AntiForgery.Validate(cookie != null ? cookie.Value : null, httpContext.Request.Headers["__RequestVerificationToken"]);
            }
        }
    }

}
