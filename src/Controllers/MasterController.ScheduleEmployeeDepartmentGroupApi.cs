/*
 * Relays master-data requests for team schedule employees, app users, user-employee links,
 * departments, groups, shifts and schedule checks to a backend Web API, and hands its JSON replies
 * back to the browser. Each action joins prefix, baseUrl and a fixed route, adds a bearer token
 * from GlobarVar.GetToken, sends the call with HttpWebRequest, and parses the reply text into a
 * JObject. Read actions are GETs with no body. Write actions POST a JSON body built from an
 * anonymous object and carry the ValidateHeaderAntiForgeryToken attribute. Read actions add a Flag
 * property on every path that returns, while write actions pass the backend object through
 * unchanged and add Flag only in their own Internal Error reply. The actions share no state except
 * the prefix and baseUrl members, so they can be called in any order.
 */
using System;
using System.Web;
using System.Web.Mvc;
using System.Web.Script.Serialization;
using RFID_TMS.Models;
using Dapper;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Diagnostics;
using System.Net;
using System.IO;
using Microsoft.AspNet.Identity;
using RFID_TMS.Models.Extensions;

namespace RFID_TMS.Controllers
{
    public partial class MasterController : Controller
    {
        /// <summary>
        /// Gets the team schedule employee list with no parameters. The reply gains Flag true on
        /// success and Flag false on failure, so the client has to read Flag: the MVC response for
        /// the action is not an error status in any of the returned branches.
        /// </summary>
        [HttpGet]
        public JObject getScheduleEmployee()
        {
            // The route is appended to prefix and baseUrl with no separator added between them, so
            // those members must already form a base ending just before the leading slash of /api.
            string tscheduleUrl = prefix + baseUrl + "/api/Master/getTeamScheduleEmployees";
            // WebRequest.Create and the token lookup run before the try block, so an exception
            // from either leaves the action instead of producing a Flag reply.
            var httpWebRequest = (HttpWebRequest)WebRequest.Create(tscheduleUrl);
            httpWebRequest.Method = "GET";

            string access_token = GlobarVar.GetToken();
            // The header value is the word Bearer, a space, then the token, and a fresh token is
            // read on each call.
            httpWebRequest.Headers.Add("Authorization", "Bearer " + access_token);
            string result = string.Empty;
            try
            {
                // GetResponse throws WebException for non-success status codes as well as for
                // connection failures, so those cases skip the rest of this block and go to the
                // first catch.
                var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                // Disposing the reader also closes the response stream. The whole body is
                // collected in result before parsing starts.
                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    result = streamReader.ReadToEnd();
                }
                httpResponse.Close();
                // DeserializeObject<JObject> needs the body to be a JSON object. A JSON array or
                // malformed text throws here, and the general catch below then answers with
                // Internal Error.
                JObject json_obj = JsonConvert.DeserializeObject<JObject>(result);
                // JObject.Add throws if the backend reply already contains a Flag property, which
                // would also end in the general catch.
                json_obj.Add("Flag", true);
                return json_obj;
            }
            catch (WebException e)
            {
                // The body the backend sent with its error status is read from the stream that
                // Rest.ErrorStream returns for this exception, so the client sees the backend's
                // own error object rather than a generic one.
                using (Stream response = Rest.ErrorStream(e))
                {
                    using (StreamReader reader = new StreamReader(response))
                    {
                        result = reader.ReadToEnd();
                        Debug.WriteLine(reader.ReadToEnd());
                    }
                }
                // An exception thrown inside this catch block, for example an error body that is
                // not a JSON object, is not handled by the catch clause below and leaves the
                // action.
                JObject json_obj = JsonConvert.DeserializeObject<JObject>(result);
                json_obj.Add("Flag", false);
                return json_obj;
            }
            catch (Exception ex)
            {
                // Handles anything else thrown inside the try, such as a parse failure. Only the
                // exception message goes to debug output, and the client gets the fixed Message
                // Internal Error with Flag false.
                string responseResult = "Internal Error";
                Debug.WriteLine("Error : " + ex.Message);
                JObject resultJson = new JObject { { "Message", responseResult } };
                resultJson.Add("Flag", false);
                return resultJson;
            }
        }

        /// <summary>
        /// Asks the backend to remove one employee from a team schedule position. All four
        /// identifiers are forwarded as strings without checks, and MVC binds them from request
        /// fields with these exact parameter names.
        /// </summary>
        [ValidateHeaderAntiForgeryToken]
        [HttpPost]
        public JObject DeleteScheduleEmployee(string tsch_id, string position_id, string emp_id, string date_created)
        {
            // The userid field comes from the signed-in identity through GetIdUser, so the client
            // cannot set it in the request.
            string userid = User.Identity.GetIdUser();

            string getScheduleEmployeeUrl = prefix + baseUrl + "/api/Master/deleteTeamScheduleEmployees";
            var result = string.Empty;
            // JavaScriptSerializer keeps these property names as JSON keys, giving a body like
            // {"tsch_id":"T1","position_id":"P2","emp_id":"E3","date_created":...,"userid":...}. A
            // null argument is sent as JSON null.
            var data = new
            {
                tsch_id = tsch_id,
                position_id = position_id,
                emp_id = emp_id,
                date_created = date_created,
                userid = userid
            };

            var httpWebRequest = (HttpWebRequest)WebRequest.Create(getScheduleEmployeeUrl);
            httpWebRequest.Method = "POST";

            string access_token = GlobarVar.GetToken();
            httpWebRequest.Headers.Add("Authorization", "Bearer " + access_token);
            JavaScriptSerializer js = new JavaScriptSerializer();
            string json = js.Serialize(data);
            Debug.WriteLine(json);
            // The length header must count UTF-8 bytes, not characters. A name containing é is one
            // character but two bytes, so json.Length would understate the body.
            var serializedObj = System.Text.Encoding.UTF8.GetBytes(json);
            httpWebRequest.ContentType = "application/json;charset=utf-8";
            // ContentLength has to be set before GetRequestStream is called, because
            // HttpWebRequest rejects header changes once the request stream is open.
            httpWebRequest.ContentLength = serializedObj.Length;
            try
            {
                // Opening the request stream is inside the try, so a connection failure here also
                // goes to the WebException branch. Closing the stream completes the body before
                // GetResponse waits for the reply.
                var streamRequest = httpWebRequest.GetRequestStream();
                streamRequest.Write(serializedObj, 0, serializedObj.Length);
                streamRequest.Close();

                var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    result = streamReader.ReadToEnd();
                }
                httpResponse.Close();
                // Unlike the GET actions, the parsed reply is returned without a Flag. Callers
                // rely on whatever status fields the backend puts in the object itself.
                JObject json_obj = JsonConvert.DeserializeObject<JObject>(result);
                return json_obj;
            }
            catch (WebException e)
            {
                using (Stream response = Rest.ErrorStream(e))
                {
                    using (StreamReader reader = new StreamReader(response))
                    {
                        result = reader.ReadToEnd();
                        Debug.WriteLine(reader.ReadToEnd());
                    }
                }
                // The error body is relayed unchanged as well. An empty or non-object error body
                // throws here, and the clause below does not catch it.
                JObject json_obj = JsonConvert.DeserializeObject<JObject>(result);
                return json_obj;
            }
            catch (Exception ex)
            {
                string responseResult = "Internal Error";
                Debug.WriteLine(responseResult + ex.Message);
                // This is the only branch of a write action that adds Flag, set to false next to
                // the Internal Error message.
                JObject resultJson = new JObject { { "Message", responseResult }, { "Flag", false } };
                return resultJson;
            }
        }

        /// <summary>
        /// Reads the getListUserApp route with the same GET flow as getScheduleEmployee. It takes
        /// no parameters, so the backend alone decides what the list holds.
        /// </summary>
        [HttpGet]
        public JObject getListUserApp()
        {
            string tscheduleUrl = prefix + baseUrl + "/api/Master/getListUserApp";
            var httpWebRequest = (HttpWebRequest)WebRequest.Create(tscheduleUrl);
            httpWebRequest.Method = "GET";

            string access_token = GlobarVar.GetToken();
            httpWebRequest.Headers.Add("Authorization", "Bearer " + access_token);
            string result = string.Empty;
            try
            {
                var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    result = streamReader.ReadToEnd();
                }
                // The response is closed only after the reader has finished, so the body is
                // complete before parsing.
                httpResponse.Close();
                JObject json_obj = JsonConvert.DeserializeObject<JObject>(result);
                json_obj.Add("Flag", true);
                return json_obj;
            }
            catch (WebException e)
            {
                using (Stream response = Rest.ErrorStream(e))
                {
                    using (StreamReader reader = new StreamReader(response))
                    {
                        result = reader.ReadToEnd();
                        Debug.WriteLine(reader.ReadToEnd());
                    }
                }
                // The error reply keeps every property the backend sent and gains Flag false. On
                // the client, Flag is what separates this object from a successful list.
                JObject json_obj = JsonConvert.DeserializeObject<JObject>(result);
                json_obj.Add("Flag", false);
                return json_obj;
            }
            catch (Exception ex)
            {
                string responseResult = "Internal Error";
                Debug.WriteLine("Error : " + ex.Message);
                JObject resultJson = new JObject { { "Message", responseResult } };
                resultJson.Add("Flag", false);
                return resultJson;
            }
        }

        /// <summary>
        /// Reads the getListUserEmployee route with the shared GET flow. Flag tells apart a
        /// successful reply, a relayed backend error body and the local Internal Error fallback.
        /// </summary>
        [HttpGet]
        public JObject getListUserEmployee()
        {
            string tscheduleUrl = prefix + baseUrl + "/api/Master/getListUserEmployee";
            var httpWebRequest = (HttpWebRequest)WebRequest.Create(tscheduleUrl);
            httpWebRequest.Method = "GET";

            string access_token = GlobarVar.GetToken();
            httpWebRequest.Headers.Add("Authorization", "Bearer " + access_token);
            string result = string.Empty;
            try
            {
                var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    result = streamReader.ReadToEnd();
                }
                httpResponse.Close();
                JObject json_obj = JsonConvert.DeserializeObject<JObject>(result);
                // Flag true only means the backend answered with a success status and a JSON
                // object. It says nothing about whether the list is empty.
                json_obj.Add("Flag", true);
                return json_obj;
            }
            catch (WebException e)
            {
                using (Stream response = Rest.ErrorStream(e))
                {
                    using (StreamReader reader = new StreamReader(response))
                    {
                        result = reader.ReadToEnd();
                        Debug.WriteLine(reader.ReadToEnd());
                    }
                }
                JObject json_obj = JsonConvert.DeserializeObject<JObject>(result);
                json_obj.Add("Flag", false);
                return json_obj;
            }
            catch (Exception ex)
            {
                string responseResult = "Internal Error";
                Debug.WriteLine("Error : " + ex.Message);
                JObject resultJson = new JObject { { "Message", responseResult } };
                resultJson.Add("Flag", false);
                return resultJson;
            }
        }

        /// <summary>
        /// Posts a batch of user-employee data that arrives as a single string. Unlike the other
        /// write actions that send a userid, nothing is read from the signed-in identity here.
        /// </summary>
        [ValidateHeaderAntiForgeryToken]
        [HttpPost]
        public JObject SetUserEmployee(string date_created, string dataUE)
        {

            string getScheduleEmployeeUrl = prefix + baseUrl + "/api/Master/setUserEmployee";
            var result = string.Empty;
            // dataUE is placed in the body as a string value and is not parsed. A client sending
            // [{"emp_id":"E1"}] produces {"date_created":...,"data":"[{\"emp_id\":\"E1\"}]"}, with
            // the inner JSON escaped inside a string, so the backend has to parse it a second
            // time.
            var data = new
            {
                date_created = date_created,
                data = dataUE
            };

            var httpWebRequest = (HttpWebRequest)WebRequest.Create(getScheduleEmployeeUrl);
            httpWebRequest.Method = "POST";

            string access_token = GlobarVar.GetToken();
            httpWebRequest.Headers.Add("Authorization", "Bearer " + access_token);
            JavaScriptSerializer js = new JavaScriptSerializer();
            string json = js.Serialize(data);
            Debug.WriteLine(json);
            var serializedObj = System.Text.Encoding.UTF8.GetBytes(json);
            httpWebRequest.ContentType = "application/json;charset=utf-8";
            // The byte count covers the whole serialized object, including the escaped dataUE
            // text, which is longer than the original string because of the added backslashes.
            httpWebRequest.ContentLength = serializedObj.Length;
            try
            {
                var streamRequest = httpWebRequest.GetRequestStream();
                streamRequest.Write(serializedObj, 0, serializedObj.Length);
                streamRequest.Close();

                var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    result = streamReader.ReadToEnd();
                }
                httpResponse.Close();
                // The backend's reply object is passed straight through, so its shape on success
                // is whatever setUserEmployee returns.
                JObject json_obj = JsonConvert.DeserializeObject<JObject>(result);
                return json_obj;
            }
            catch (WebException e)
            {
                using (Stream response = Rest.ErrorStream(e))
                {
                    using (StreamReader reader = new StreamReader(response))
                    {
                        result = reader.ReadToEnd();
                        Debug.WriteLine(reader.ReadToEnd());
                    }
                }
                JObject json_obj = JsonConvert.DeserializeObject<JObject>(result);
                return json_obj;
            }
            catch (Exception ex)
            {
                string responseResult = "Internal Error";
                Debug.WriteLine(responseResult + ex.Message);
                JObject resultJson = new JObject { { "Message", responseResult }, { "Flag", false } };
                return resultJson;
            }
        }

        /// <summary>
        /// Removes a user-employee link. Here userid is a request parameter naming a user in the
        /// link, and the signed-in identity is not read at all.
        /// </summary>
        [ValidateHeaderAntiForgeryToken]
        [HttpPost]
        public JObject DeleteUserEmployee(string emp_id, string userid, string date_created)
        {

            string getScheduleEmployeeUrl = prefix + baseUrl + "/api/Master/deleteUserEmployee";
            var result = string.Empty;
            // Each key is written out explicitly, so renaming a method parameter changes the
            // request field MVC binds but leaves the JSON key unchanged. Only the names on the
            // left change what the backend receives.
            var data = new
            {
                emp_id = emp_id,
                userid = userid,
                date_created = date_created
            };

            var httpWebRequest = (HttpWebRequest)WebRequest.Create(getScheduleEmployeeUrl);
            httpWebRequest.Method = "POST";

            string access_token = GlobarVar.GetToken();
            httpWebRequest.Headers.Add("Authorization", "Bearer " + access_token);
            JavaScriptSerializer js = new JavaScriptSerializer();
            string json = js.Serialize(data);
            Debug.WriteLine(json);
            var serializedObj = System.Text.Encoding.UTF8.GetBytes(json);
            httpWebRequest.ContentType = "application/json;charset=utf-8";
            httpWebRequest.ContentLength = serializedObj.Length;
            try
            {
                var streamRequest = httpWebRequest.GetRequestStream();
                streamRequest.Write(serializedObj, 0, serializedObj.Length);
                streamRequest.Close();

                var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    result = streamReader.ReadToEnd();
                }
                httpResponse.Close();
                // A successful deletion and a rejected one both come back as plain backend objects
                // here. Only the local fallback carries Flag.
                JObject json_obj = JsonConvert.DeserializeObject<JObject>(result);
                return json_obj;
            }
            catch (WebException e)
            {
                using (Stream response = Rest.ErrorStream(e))
                {
                    using (StreamReader reader = new StreamReader(response))
                    {
                        result = reader.ReadToEnd();
                        Debug.WriteLine(reader.ReadToEnd());
                    }
                }
                JObject json_obj = JsonConvert.DeserializeObject<JObject>(result);
                return json_obj;
            }
            catch (Exception ex)
            {
                string responseResult = "Internal Error";
                Debug.WriteLine(responseResult + ex.Message);
                JObject resultJson = new JObject { { "Message", responseResult }, { "Flag", false } };
                return resultJson;
            }
        }

        /// <summary>
        /// Posts department_id and department_name with the signed-in userid to setDepartment.
        /// Neither value is checked here, so empty or null ids reach the backend as they are.
        /// </summary>
        [ValidateHeaderAntiForgeryToken]
        [HttpPost]
        public JObject SetDepartment(string department_id, string department_name)
        {
            string userid = User.Identity.GetIdUser();

            string getScheduleEmployeeUrl = prefix + baseUrl + "/api/Master/setDepartment";
            var result = string.Empty;
            // An example body is {"department_id":"D1","department_name":"Sales","userid":...},
            // with the userid value coming from the identity lookup above.
            var data = new
            {
                department_id = department_id,
                department_name = department_name,
                userid = userid  
            };

            var httpWebRequest = (HttpWebRequest)WebRequest.Create(getScheduleEmployeeUrl);
            httpWebRequest.Method = "POST";

            string access_token = GlobarVar.GetToken();
            httpWebRequest.Headers.Add("Authorization", "Bearer " + access_token);
            JavaScriptSerializer js = new JavaScriptSerializer();
            string json = js.Serialize(data);
            Debug.WriteLine(json);
            var serializedObj = System.Text.Encoding.UTF8.GetBytes(json);
            httpWebRequest.ContentType = "application/json;charset=utf-8";
            httpWebRequest.ContentLength = serializedObj.Length;
            try
            {
                var streamRequest = httpWebRequest.GetRequestStream();
                streamRequest.Write(serializedObj, 0, serializedObj.Length);
                streamRequest.Close();

                var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    result = streamReader.ReadToEnd();
                }
                httpResponse.Close();
                JObject json_obj = JsonConvert.DeserializeObject<JObject>(result);
                // No Flag is added on success, so a client that reads Flag from a save reply only
                // finds it after a local Internal Error.
                return json_obj;
            }
            catch (WebException e)
            {
                using (Stream response = Rest.ErrorStream(e))
                {
                    using (StreamReader reader = new StreamReader(response))
                    {
                        result = reader.ReadToEnd();
                        Debug.WriteLine(reader.ReadToEnd());
                    }
                }
                JObject json_obj = JsonConvert.DeserializeObject<JObject>(result);
                return json_obj;
            }
            catch (Exception ex)
            {
                string responseResult = "Internal Error";
                Debug.WriteLine(responseResult + ex.Message);
                JObject resultJson = new JObject { { "Message", responseResult }, { "Flag", false } };
                return resultJson;
            }
        }

        /// <summary>
        /// Reads the department list with the shared GET flow and Flag rule. It takes no
        /// parameters.
        /// </summary>
        [HttpGet]
        public JObject getDepartment()
        {
            string tscheduleUrl = prefix + baseUrl + "/api/Master/getDepartment";
            var httpWebRequest = (HttpWebRequest)WebRequest.Create(tscheduleUrl);
            httpWebRequest.Method = "GET";

            string access_token = GlobarVar.GetToken();
            httpWebRequest.Headers.Add("Authorization", "Bearer " + access_token);
            string result = string.Empty;
            try
            {
                var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    result = streamReader.ReadToEnd();
                }
                httpResponse.Close();
                JObject json_obj = JsonConvert.DeserializeObject<JObject>(result);
                // Adding Flag after parsing puts it beside the backend's own top-level properties,
                // so a backend property named Flag would make this call throw.
                json_obj.Add("Flag", true);
                return json_obj;
            }
            catch (WebException e)
            {
                using (Stream response = Rest.ErrorStream(e))
                {
                    using (StreamReader reader = new StreamReader(response))
                    {
                        result = reader.ReadToEnd();
                        Debug.WriteLine(reader.ReadToEnd());
                    }
                }
                JObject json_obj = JsonConvert.DeserializeObject<JObject>(result);
                json_obj.Add("Flag", false);
                return json_obj;
            }
            catch (Exception ex)
            {
                string responseResult = "Internal Error";
                Debug.WriteLine("Error : " + ex.Message);
                JObject resultJson = new JObject { { "Message", responseResult } };
                resultJson.Add("Flag", false);
                return resultJson;
            }
        }

        /// <summary>
        /// Sends the same three-field body as SetDepartment, but to deleteDepartment, so the
        /// department name travels with the id on deletion too.
        /// </summary>
        [ValidateHeaderAntiForgeryToken]
        [HttpPost]
        public JObject DeleteDepartment(string department_id, string department_name)
        {
            string userid = User.Identity.GetIdUser();

            string getScheduleEmployeeUrl = prefix + baseUrl + "/api/Master/deleteDepartment";
            var result = string.Empty;
            var data = new
            {
                department_id = department_id,
                department_name = department_name,
                userid = userid
            };

            var httpWebRequest = (HttpWebRequest)WebRequest.Create(getScheduleEmployeeUrl);
            httpWebRequest.Method = "POST";

            string access_token = GlobarVar.GetToken();
            httpWebRequest.Headers.Add("Authorization", "Bearer " + access_token);
            JavaScriptSerializer js = new JavaScriptSerializer();
            string json = js.Serialize(data);
            Debug.WriteLine(json);
            var serializedObj = System.Text.Encoding.UTF8.GetBytes(json);
            httpWebRequest.ContentType = "application/json;charset=utf-8";
            httpWebRequest.ContentLength = serializedObj.Length;
            try
            {
                var streamRequest = httpWebRequest.GetRequestStream();
                streamRequest.Write(serializedObj, 0, serializedObj.Length);
                streamRequest.Close();

                var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    result = streamReader.ReadToEnd();
                }
                httpResponse.Close();
                JObject json_obj = JsonConvert.DeserializeObject<JObject>(result);
                // A backend rejection with a success status returns through this line. Only a
                // non-success status goes through the WebException branch.
                return json_obj;
            }
            catch (WebException e)
            {
                using (Stream response = Rest.ErrorStream(e))
                {
                    using (StreamReader reader = new StreamReader(response))
                    {
                        result = reader.ReadToEnd();
                        Debug.WriteLine(reader.ReadToEnd());
                    }
                }
                JObject json_obj = JsonConvert.DeserializeObject<JObject>(result);
                return json_obj;
            }
            catch (Exception ex)
            {
                string responseResult = "Internal Error";
                Debug.WriteLine(responseResult + ex.Message);
                JObject resultJson = new JObject { { "Message", responseResult }, { "Flag", false } };
                return resultJson;
            }
        }

        /// <summary>
        /// The group save adds location_id to the id and name. The route is setGroups while the
        /// action name is singular, so client action names and backend routes do not match one to
        /// one.
        /// </summary>
        [ValidateHeaderAntiForgeryToken]
        [HttpPost]
        public JObject SetGroup(string group_id, string group_name, string location_id)
        {
            string userid = User.Identity.GetIdUser();

            string getScheduleEmployeeUrl = prefix + baseUrl + "/api/Master/setGroups";
            var result = string.Empty;
            // SetGroup("G1","Night","L2") sends
            // {"group_id":"G1","group_name":"Night","location_id":"L2","userid":...}, with userid
            // from the signed-in identity.
            var data = new
            {
                group_id = group_id,
                group_name = group_name,
                location_id = location_id,
                userid = userid
            };

            var httpWebRequest = (HttpWebRequest)WebRequest.Create(getScheduleEmployeeUrl);
            httpWebRequest.Method = "POST";

            string access_token = GlobarVar.GetToken();
            httpWebRequest.Headers.Add("Authorization", "Bearer " + access_token);
            JavaScriptSerializer js = new JavaScriptSerializer();
            string json = js.Serialize(data);
            Debug.WriteLine(json);
            var serializedObj = System.Text.Encoding.UTF8.GetBytes(json);
            httpWebRequest.ContentType = "application/json;charset=utf-8";
            httpWebRequest.ContentLength = serializedObj.Length;
            try
            {
                var streamRequest = httpWebRequest.GetRequestStream();
                streamRequest.Write(serializedObj, 0, serializedObj.Length);
                streamRequest.Close();

                var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    result = streamReader.ReadToEnd();
                }
                httpResponse.Close();
                JObject json_obj = JsonConvert.DeserializeObject<JObject>(result);
                return json_obj;
            }
            catch (WebException e)
            {
                using (Stream response = Rest.ErrorStream(e))
                {
                    using (StreamReader reader = new StreamReader(response))
                    {
                        result = reader.ReadToEnd();
                        Debug.WriteLine(reader.ReadToEnd());
                    }
                }
                JObject json_obj = JsonConvert.DeserializeObject<JObject>(result);
                return json_obj;
            }
            catch (Exception ex)
            {
                string responseResult = "Internal Error";
                Debug.WriteLine(responseResult + ex.Message);
                JObject resultJson = new JObject { { "Message", responseResult }, { "Flag", false } };
                return resultJson;
            }
        }

        /// <summary>
        /// Reads the group list with the shared GET flow. A success reply gets Flag true, and a
        /// relayed error body or the local fallback gets Flag false.
        /// </summary>
        [HttpGet]
        public JObject getGroups()
        {
            string tscheduleUrl = prefix + baseUrl + "/api/Master/getGroups";
            var httpWebRequest = (HttpWebRequest)WebRequest.Create(tscheduleUrl);
            httpWebRequest.Method = "GET";

            string access_token = GlobarVar.GetToken();
            httpWebRequest.Headers.Add("Authorization", "Bearer " + access_token);
            string result = string.Empty;
            try
            {
                var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    result = streamReader.ReadToEnd();
                }
                httpResponse.Close();
                JObject json_obj = JsonConvert.DeserializeObject<JObject>(result);
                json_obj.Add("Flag", true);
                return json_obj;
            }
            catch (WebException e)
            {
                using (Stream response = Rest.ErrorStream(e))
                {
                    using (StreamReader reader = new StreamReader(response))
                    {
                        result = reader.ReadToEnd();
                        Debug.WriteLine(reader.ReadToEnd());
                    }
                }
                JObject json_obj = JsonConvert.DeserializeObject<JObject>(result);
                json_obj.Add("Flag", false);
                return json_obj;
            }
            catch (Exception ex)
            {
                string responseResult = "Internal Error";
                Debug.WriteLine("Error : " + ex.Message);
                JObject resultJson = new JObject { { "Message", responseResult } };
                resultJson.Add("Flag", false);
                return resultJson;
            }
        }

        /// <summary>
        /// Unlike SetGroup, the delete body has no location_id. Only group_id, group_name and the
        /// signed-in userid are sent to deleteGroups.
        /// </summary>
        [ValidateHeaderAntiForgeryToken]
        [HttpPost]
        public JObject DeleteGroups(string group_id, string group_name)
        {
            string userid = User.Identity.GetIdUser();

            string getScheduleEmployeeUrl = prefix + baseUrl + "/api/Master/deleteGroups";
            var result = string.Empty;
            var data = new
            {
                group_id = group_id,
                group_name = group_name,
                userid = userid
            };

            var httpWebRequest = (HttpWebRequest)WebRequest.Create(getScheduleEmployeeUrl);
            httpWebRequest.Method = "POST";

            string access_token = GlobarVar.GetToken();
            httpWebRequest.Headers.Add("Authorization", "Bearer " + access_token);
            JavaScriptSerializer js = new JavaScriptSerializer();
            string json = js.Serialize(data);
            Debug.WriteLine(json);
            var serializedObj = System.Text.Encoding.UTF8.GetBytes(json);
            httpWebRequest.ContentType = "application/json;charset=utf-8";
            httpWebRequest.ContentLength = serializedObj.Length;
            try
            {
                var streamRequest = httpWebRequest.GetRequestStream();
                streamRequest.Write(serializedObj, 0, serializedObj.Length);
                streamRequest.Close();

                var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    result = streamReader.ReadToEnd();
                }
                httpResponse.Close();
                // As with the other write actions, a malformed success body throws during parsing
                // and falls through to the Internal Error reply with Flag false.
                JObject json_obj = JsonConvert.DeserializeObject<JObject>(result);
                return json_obj;
            }
            catch (WebException e)
            {
                using (Stream response = Rest.ErrorStream(e))
                {
                    using (StreamReader reader = new StreamReader(response))
                    {
                        result = reader.ReadToEnd();
                        Debug.WriteLine(reader.ReadToEnd());
                    }
                }
                JObject json_obj = JsonConvert.DeserializeObject<JObject>(result);
                return json_obj;
            }
            catch (Exception ex)
            {
                string responseResult = "Internal Error";
                Debug.WriteLine(responseResult + ex.Message);
                JObject resultJson = new JObject { { "Message", responseResult }, { "Flag", false } };
                return resultJson;
            }
        }

        /// <summary>
        /// Reads the shift list with the shared GET flow and no parameters.
        /// </summary>
        [HttpGet]
        public JObject getShift()
        {
            string tscheduleUrl = prefix + baseUrl + "/api/Master/getShift";
            var httpWebRequest = (HttpWebRequest)WebRequest.Create(tscheduleUrl);
            httpWebRequest.Method = "GET";

            string access_token = GlobarVar.GetToken();
            httpWebRequest.Headers.Add("Authorization", "Bearer " + access_token);
            string result = string.Empty;
            try
            {
                var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    result = streamReader.ReadToEnd();
                }
                httpResponse.Close();
                JObject json_obj = JsonConvert.DeserializeObject<JObject>(result);
                json_obj.Add("Flag", true);
                return json_obj;
            }
            catch (WebException e)
            {
                using (Stream response = Rest.ErrorStream(e))
                {
                    using (StreamReader reader = new StreamReader(response))
                    {
                        result = reader.ReadToEnd();
                        Debug.WriteLine(reader.ReadToEnd());
                    }
                }
                JObject json_obj = JsonConvert.DeserializeObject<JObject>(result);
                json_obj.Add("Flag", false);
                return json_obj;
            }
            catch (Exception ex)
            {
                string responseResult = "Internal Error";
                Debug.WriteLine("Error : " + ex.Message);
                JObject resultJson = new JObject { { "Message", responseResult } };
                resultJson.Add("Flag", false);
                return resultJson;
            }
        }

        /// <summary>
        /// Unlike the other reads, this one passes its six arguments as URL path segments rather
        /// than as a query string or a body. Their order in the path must match the backend route,
        /// and MVC binds them from request fields with these names.
        /// </summary>
        [HttpGet]
        public JObject checkSchedule(string year, string month, string date, string location_id, string shift_id, string group_id)
        {
            // Each value goes through EncodePathSegment before the slashes are added. With
            // location_id L1, shift_id S2 and group_id G3, the path ends in /L1/S2/G3 after the
            // year, month and date segments.
            string tscheduleUrl = prefix + baseUrl + "/api/Master/checkSchedule/" +
                EncodePathSegment(year) + "/" +
                EncodePathSegment(month) + "/" +
                EncodePathSegment(date) + "/" +
                EncodePathSegment(location_id) + "/" +
                EncodePathSegment(shift_id) + "/" +
                EncodePathSegment(group_id);
            var httpWebRequest = (HttpWebRequest)WebRequest.Create(tscheduleUrl);
            httpWebRequest.Method = "GET";

            string access_token = GlobarVar.GetToken();
            httpWebRequest.Headers.Add("Authorization", "Bearer " + access_token);
            string result = string.Empty;
            try
            {
                var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    result = streamReader.ReadToEnd();
                }
                httpResponse.Close();
                // The backend's answer must be a JSON object. Flag true only says the call
                // succeeded, not what the check found.
                JObject json_obj = JsonConvert.DeserializeObject<JObject>(result);
                json_obj.Add("Flag", true);
                return json_obj;
            }
            catch (WebException e)
            {
                using (Stream response = Rest.ErrorStream(e))
                {
                    using (StreamReader reader = new StreamReader(response))
                    {
                        result = reader.ReadToEnd();
                        Debug.WriteLine(reader.ReadToEnd());
                    }
                }
                // A schedule check rejected by the backend with an error status comes back as its
                // error object with Flag false. The client sees the same Flag value for a
                // transport failure that still produced a readable error body.
                JObject json_obj = JsonConvert.DeserializeObject<JObject>(result);
                json_obj.Add("Flag", false);
                return json_obj;
            }
            catch (Exception ex)
            {
                // The local fallback replaces any backend detail with the fixed Internal Error
                // message and writes only the exception message to debug output.
                string responseResult = "Internal Error";
                Debug.WriteLine("Error : " + ex.Message);
                JObject resultJson = new JObject { { "Message", responseResult } };
                resultJson.Add("Flag", false);
                return resultJson;
            }
        }
    }
}
