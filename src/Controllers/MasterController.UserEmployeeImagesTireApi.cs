/*
 * Serves the User Employee page, gated by the current role's menu list, and accepts image uploads
 * that it writes as "{id}.jpg" into one of three folders under ~/img. It also forwards master-data
 * requests to a web API under prefix + baseUrl + "/api/Master", sending the bearer token from
 * GlobarVar.GetToken() in the Authorization header. Each proxy reads the whole response body and
 * parses it as a JObject; the list proxies and setUserLog add "Flag" true on success and false
 * when a WebException brings an error body. Any other exception yields a fixed "Internal Error"
 * message with Flag false. POST proxies serialize an anonymous object with JavaScriptSerializer
 * into a UTF-8 JSON body, and Dispose releases the db context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Web;
using System.Web.Mvc;
using RFID_TMS.Dal;
using System.Data.Entity;
using System.IO;
using System.Data.Entity.Migrations;
using RFID_TMS.Models;
using RFID_TMS.Models.Extensions;
using Microsoft.AspNet.Identity;
using System.Diagnostics;
using Newtonsoft.Json.Linq;

using Newtonsoft.Json;
using System.Web.Script.Serialization;

namespace RFID_TMS.Controllers
{
    public partial class MasterController : Controller
    {
        /// <summary>
        /// Fills the ViewBag values the view reads, then picks one of three outcomes from the menu
        /// list that getRoleMenu returns for the session role: render the page, redirect to another
        /// menu, or go to login.
        /// </summary>
        public ActionResult UserEmployee()
        {
            // The session timeout is set again to sessionTime on every visit to this page.
            Session.Timeout = sessionTime;
            ViewBag.menu = "User Management";
            ViewBag.submenu = "User Employee";
            ViewBag.baseUrl = baseUrl;
            ViewBag.pathDir = pathDir;
            ViewBag.menu_icon = "user_c.png";
            ViewBag.User_Id = User.Identity.GetIdUser();
            string MenuName = "UserEmployee";
            // When the session has no "RoleId" entry, the literal "nothing" is passed to
            // getRoleMenu as the role id.
            var RoleId = Session["RoleId"];
            string roleid = "";
            if (RoleId != null)
            {
                roleid = RoleId.ToString();
            }
            else
            {
                roleid = "nothing";
            }

            List<string> listmenu = getRoleMenu(roleid);
            // Writes each menu name to debug output only; the loop does not affect which result is
            // returned.
            for (int i = 0; i < listmenu.Count; i++)
            {
                Debug.WriteLine("Isi Menu : " + listmenu[i]);
            }

            // Contains is an exact, case-sensitive match of the whole entry against
            // "UserEmployee".
            bool hasValue = listmenu.Contains(MenuName);
            if (hasValue)
            {
                return View();
            }
            else
            {
                // The redirect happens only when the role has two or more menus. A role with
                // exactly one menu, or none, that lacks "UserEmployee" is sent to the login page
                // instead.
                if (listmenu.Count > 1)
                {
                    // The fallback menu is looked up by User.Identity.GetUserId(), not by the
                    // session role id. Its value is expected to be "Controller/Action"; for
                    // example, "Home/Index" splits into next[0] = "Home" and next[1] = "Index".
                    string nextMenu = getOneMenuName(User.Identity.GetUserId());
                    string[] next = nextMenu.Split('/');
                    return RedirectToAction(next[1], next[0]);
                }
                else
                {
                    return RedirectToAction("Login", "Account");
                }
            }
        }
        /// <summary>
        /// Stores an uploaded vehicle image at ~/img/vehicle/{id}.jpg and answers with plain text,
        /// either "Image not selected" or "success". The stored name comes only from id, so the
        /// uploaded file's own name and format are ignored.
        /// </summary>
        [HttpPost]
        public ActionResult SaveImage( HttpPostedFileBase file, string id)
        {
            
                var path = Server.MapPath("~/img/vehicle/");
                if (file == null)
                {
                    return Content("Image not selected");
                }
                    
                // The folder is created on the first upload. The null-file check runs before this,
                // so an empty post creates no folder.
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                // Path.GetFileName keeps only the last path segment of id + ".jpg". For example,
                // id "B1234" gives ".../img/vehicle/B1234.jpg", and "a/b" gives "b.jpg".
                path = path + Path.GetFileName(id + ".jpg");
                file.SaveAs(path);
                return Content("success");
           

        }

        /// <summary>
        /// Follows the same steps as SaveImage into the same folder, but wraps the answer with
        /// Json(), so the client receives a JSON string literal such as "\"success\"" instead of
        /// plain text.
        /// </summary>
        [HttpPost]
        public ActionResult SaveImageForAndroid(HttpPostedFileBase file, string id)
        {
            
                var path = Server.MapPath("~/img/vehicle/");
                if (file == null)
                {
                    return Json("Image not selected");
                }
                    
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                path = path + Path.GetFileName(id + ".jpg");
                file.SaveAs(path);
                return Json("success");
          

        }

        
        /// <summary>
        /// Follows the same steps as SaveImage but writes into ~/img/TyreLoose/, so ids here never
        /// clash with vehicle or TyreFound images.
        /// </summary>
        [HttpPost]
        public ActionResult SaveImageLoose(HttpPostedFileBase file, string id)
        {

            
            var path = Server.MapPath("~/img/TyreLoose/");
            if (file == null)
            {
                return Content("Image not selected");
            }

            if (!Directory.Exists(path))
{
                Directory.CreateDirectory(path);
            }

            path = path+Path.GetFileName(id + ".jpg");
            file.SaveAs(path);
            return Content("success");
            

        }
        /// <summary>
        /// Follows the same steps as SaveImage but writes into ~/img/TyreFound/.
        /// </summary>
        [HttpPost]
        public ActionResult SaveImageFound(HttpPostedFileBase file, string id)
        {
            
            var path = Server.MapPath("~/img/TyreFound/");
            if (file == null) {
                return Content("Image not selected");
            }

            if (!Directory.Exists(path))
{
                Directory.CreateDirectory(path);
            }

            path = path + Path.GetFileName(id + ".jpg");
            file.SaveAs(path);
            return Content("success");
            

        }



        /// <summary>
        /// The db context is disposed only on explicit disposal (disposing true); base.Dispose runs
        /// in both cases.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                db.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Records an activity for the current user. It resolves the AspNetUsers.Id whose UserId
        /// matches the identity's id, then sends that id and the activity both as URL path segments
        /// and in a JSON body. The body bytes are computed before ContentLength is set, and
        /// ContentLength must be set before the request stream is opened.
        /// </summary>
        [HttpGet]
        public JObject setUserLog(string activity)
        {


            string usid = User.Identity.GetIdUser();
            // SingleOrDefault expects at most one matching row; more than one match throws.
            string ID = (from k in db.AspNetUsers where k.UserId == usid select k.Id).SingleOrDefault();
            Debug.WriteLine("Id User Aktif : " + ID.ToString());
            string user_id = ID.ToString();

            // The activity text is passed through EncodePathSegment for the URL but goes into the
            // JSON body as given.
            string url = prefix + baseUrl + "/api/Master/setUserLog/" + user_id + "/" + EncodePathSegment(activity);

            var responseString = string.Empty;

            var requestData = new { user_id = user_id , activity = activity};

            WebRequest request = WebRequest.Create(url);
            request.Method = "POST";

            string token = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + token);

            string str = new JavaScriptSerializer().Serialize(requestData);
            Debug.WriteLine(str);
            Byte[] bytes = System.Text.Encoding.UTF8.GetBytes(str);

            request.ContentType = "application/json;charset=utf-8";
            // ContentLength is the UTF-8 byte count, not the character count. For example, "é"
            // counts as 2 bytes.
            request.ContentLength = bytes.Length;

            try
            {
                // The body is written and the stream closed before GetResponse is called, so the
                // request is complete when it is sent.
                Stream writeStream = request.GetRequestStream();
                writeStream.Write(bytes, 0, bytes.Length);
                writeStream.Close();


                // For a non-success HTTP status, GetResponse throws a WebException, which the
                // first catch handles.
                var response = request.GetResponse();
                using (var stream = response.GetResponseStream())
                {
                    var reader = new StreamReader(stream);
                    responseString = reader.ReadToEnd();

                }
                response.Close();

                // The body must parse to a JSON object. If it already holds a "Flag" property,
                // JObject.Add throws, and the general catch then returns "Internal Error".
                var result = JsonConvert.DeserializeObject<JObject>(responseString);

                result.Add("Flag", true);
                Debug.WriteLine(result);

                return result;



            }
            catch (WebException we)
            {
                // Rest.ErrorStream supplies the error response body, which is parsed as JSON and
                // marked with Flag false. Anything thrown while reading or parsing here leaves the
                // method, because the next catch covers only the try block.
                using (var stream = Rest.ErrorStream(we))
                using (var reader = new StreamReader(stream))
                {
                    responseString = reader.ReadToEnd();
                    Debug.WriteLine(reader.ReadToEnd());
                }
                var result = JsonConvert.DeserializeObject<JObject>(responseString);

                result.Add("Flag", false);
                Debug.WriteLine(result);

                return result;




            }
            catch (Exception e)
            {
                // Covers every other failure, including a body that does not parse as JSON on the
                // success path. The caller sees only the fixed "Internal Error" message, while
                // e.Message goes to debug output.
                string json = @"Internal Error";
                Debug.WriteLine("Error : " + e.Message);

                var result = new JObject(new JProperty("Message", json));



                result.Add("Flag", false);

                return result;
            }
        }

        /// <summary>
        /// Fetches the supplier list with a plain GET and no body, returning the same Flag-marked
        /// result shapes as setUserLog.
        /// </summary>
        [HttpGet]
        public JObject getListSupplier()
        {
            string url = prefix + baseUrl + "/api/Master/getListSupplier";
            WebRequest request = WebRequest.Create(url);
            request.Method = "GET";

            string token = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + token);
            string responseString = string.Empty;

            try
            {

                var response = request.GetResponse();
                using (var stream = response.GetResponseStream())
                {
                    var reader = new StreamReader(stream);
                    responseString = reader.ReadToEnd();

                }
                response.Close();

                var result = JsonConvert.DeserializeObject<JObject>(responseString);

                result.Add("Flag", true);


                return result;



            }
            catch (WebException we)
            {
                using (var stream = Rest.ErrorStream(we))
                using (var reader = new StreamReader(stream))
                {
                    responseString = reader.ReadToEnd();
                    Debug.WriteLine(reader.ReadToEnd());
                }
                var result = JsonConvert.DeserializeObject<JObject>(responseString);

                result.Add("Flag", false);


                return result;




            }
            catch (Exception e)
            {
                string json = @"Internal Error";
                Debug.WriteLine("Error : " + e.Message);

                var result = new JObject(new JProperty("Message", json));

                result.Add("Flag", false);

                return result;
            }
        }


        /// <summary>
        /// Fetches the tire brand list with the same GET, parse and Flag steps as getListSupplier.
        /// </summary>
        [HttpGet]
        public JObject getListBrandTire()
        {
            string url = prefix + baseUrl + "/api/Master/getListBrandTire";
            WebRequest request = WebRequest.Create(url);
            request.Method = "GET";

            string token = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + token);
            string responseString = string.Empty;

            try
            {

                var response = request.GetResponse();
                using (var stream = response.GetResponseStream())
                {
                    var reader = new StreamReader(stream);
                    responseString = reader.ReadToEnd();

                }
                response.Close();

                var result = JsonConvert.DeserializeObject<JObject>(responseString);

                result.Add("Flag", true);


                return result;



            }
            catch (WebException we)
            {
                using (var stream = Rest.ErrorStream(we))
                using (var reader = new StreamReader(stream))
                {
                    responseString = reader.ReadToEnd();
                    Debug.WriteLine(reader.ReadToEnd());
                }
                var result = JsonConvert.DeserializeObject<JObject>(responseString);

                result.Add("Flag", false);


                return result;




            }
            catch (Exception e)
            {
                string json = @"Internal Error";
                Debug.WriteLine("Error : " + e.Message);

                var result = new JObject(new JProperty("Message", json));

                result.Add("Flag", false);

                return result;
            }
        }
        /// <summary>
        /// Puts the start and end dates into the path as two encoded segments in that order. They
        /// stay strings, so their format is whatever the API accepts.
        /// </summary>
        [HttpGet]
        public JObject getListUserLog(string StartDate, string EndDate)
        {
            string url = prefix + baseUrl + "/api/Master/getLogUser/"+EncodePathSegment(StartDate)+"/"+EncodePathSegment(EndDate);
            WebRequest request = WebRequest.Create(url);
            request.Method = "GET";
            string token = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + token);
            string responseString = string.Empty;

            try
            {

                var response = request.GetResponse();
                using (var stream = response.GetResponseStream())
                {
                    var reader = new StreamReader(stream);
                    responseString = reader.ReadToEnd();

                }
                response.Close();

                var result = JsonConvert.DeserializeObject<JObject>(responseString);

                result.Add("Flag", true);


                return result;



            }
            catch (WebException we)
            {
                using (var stream = Rest.ErrorStream(we))
                using (var reader = new StreamReader(stream))
                {
                    responseString = reader.ReadToEnd();
                    Debug.WriteLine(reader.ReadToEnd());
                }
                var result = JsonConvert.DeserializeObject<JObject>(responseString);

                result.Add("Flag", false);


                return result;




            }
            catch (Exception e)
            {
                string json = @"Internal Error";
                Debug.WriteLine("Error : " + e.Message);

                var result = new JObject(new JProperty("Message", json));

                result.Add("Flag", false);

                return result;
            }
        }
        /// <summary>
        /// Lists items for a brand. brand_id becomes an encoded path segment, followed by a fixed
        /// "0" segment.
        /// </summary>
        [HttpGet]
        public JObject getListTire(string brand_id)
        {

            string url = prefix + baseUrl + "/api/Master/getListItem/" + EncodePathSegment(brand_id) + "/0";
            WebRequest request = WebRequest.Create(url);
            request.Method = "GET";

            string token = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + token);
            string responseString = string.Empty;

            try
            {

                var response = request.GetResponse();
                using (var stream = response.GetResponseStream())
                {
                    var reader = new StreamReader(stream);
                    responseString = reader.ReadToEnd();

                }
                response.Close();

                var result = JsonConvert.DeserializeObject<JObject>(responseString);

                result.Add("Flag", true);


                return result;



            }
            catch (WebException we)
            {
                using (var stream = Rest.ErrorStream(we))
                using (var reader = new StreamReader(stream))
                {
                    responseString = reader.ReadToEnd();
                    Debug.WriteLine(reader.ReadToEnd());
                }
                var result = JsonConvert.DeserializeObject<JObject>(responseString);

                result.Add("Flag", false);


                return result;




            }
            catch (Exception e)
            {
                string json = @"Internal Error";
                Debug.WriteLine("Error : " + e.Message);

                var result = new JObject(new JProperty("Message", json));

                result.Add("Flag", false);

                return result;
            }
        }
        /// <summary>
        /// Sends a tire setup to the API. The result is returned exactly as parsed, without a Flag,
        /// both on success and on a WebException, so callers must rely on the fields the API puts
        /// in the body.
        /// </summary>
        [HttpPost]
       [ValidateHeaderAntiForgeryToken]
        public JObject SetTire(MasterTire model)
        {
            
            // user_id comes from the signed-in identity, not from the posted model.
            string user_id = User.Identity.GetIdUser();


            string token = "";

            // true.ToString() yields "True" with a capital T, and that text becomes the last path
            // segment.
            string url = prefix + baseUrl + "/api/Master/setSetupTire/"+true.ToString();


            var responseString = string.Empty;

            // JavaScriptSerializer uses the anonymous type's member names as JSON keys, so the API
            // receives "tire_type_id", "unique_code" and the other fields under exactly these
            // names.
            var requestData = new { tire_type_id = model.tire_type_id, unique_code = model.unique_code, otd = model.otd, lr_single = model.lr_single, lr_double = model.lr_double, sp_single = model.sp_single, sp_double = model.sp_double, play_rating = model.play_rating, tire_code = model.tire_code,tire_name = model.tire_name,size = model.size,pattern = model.pattern,brand_tire_id = model.brand_tire_id,supplier_id = model.supplier_id,price = model.price,user_id = user_id };

            WebRequest request = WebRequest.Create(url);
            request.Method = "POST";

            token = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + token);

            string str = new JavaScriptSerializer().Serialize(requestData);
            Debug.WriteLine(str);
            Byte[] bytes = System.Text.Encoding.UTF8.GetBytes(str);

            request.ContentType = "application/json;charset=utf-8";
            request.ContentLength = bytes.Length;

            try
            {
                Stream writeStream = request.GetRequestStream();
                writeStream.Write(bytes, 0, bytes.Length);
                writeStream.Close();


                var response = request.GetResponse();
                using (var stream = response.GetResponseStream())
                {
                    var reader = new StreamReader(stream);
                    responseString = reader.ReadToEnd();

                }
                response.Close();

                var result = JsonConvert.DeserializeObject<JObject>(responseString);

                return result;


            }
            catch (WebException we)
            {
                using (var stream = Rest.ErrorStream(we))
                using (var reader = new StreamReader(stream))
                {
                    responseString = reader.ReadToEnd();
                    Debug.WriteLine(reader.ReadToEnd());
                }
                var result = JsonConvert.DeserializeObject<JObject>(responseString);

                return result;

            }
            catch (Exception e)
            {
                string json = @"Internal Error";
                Debug.WriteLine(json + e.Message);

                // Only this branch adds Flag for SetTire, so Flag false here means the request
                // failed locally rather than being answered by the API.
                var result = new JObject { { "Message", json }, { "Flag", false } };

                return result;
            }


        }

        /// <summary>
        /// Asks the API to delete a tire, identified by tire_code alone together with the acting
        /// user's id. The result shapes match SetTire: no Flag except on the local failure path.
        /// </summary>
        [HttpPost]
        [ValidateHeaderAntiForgeryToken]
        public JObject DeleteTire(MasterTire model)
        {
             
            string user_id = User.Identity.GetIdUser();


            string token = "";

            string url = prefix + baseUrl + "/api/Master/delTire";


            var responseString = string.Empty;

            // Only tire_code is read from the posted model, so any other model fields are ignored.
            var requestData = new {  tire_code = model.tire_code, user_id = user_id };

            WebRequest request = WebRequest.Create(url);
            request.Method = "POST";

            token = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + token);

            string str = new JavaScriptSerializer().Serialize(requestData);
            Debug.WriteLine(str);
            Byte[] bytes = System.Text.Encoding.UTF8.GetBytes(str);

            request.ContentType = "application/json;charset=utf-8";
            request.ContentLength = bytes.Length;

            try
            {
                Stream writeStream = request.GetRequestStream();
                writeStream.Write(bytes, 0, bytes.Length);
                writeStream.Close();


                var response = request.GetResponse();
                using (var stream = response.GetResponseStream())
                {
                    var reader = new StreamReader(stream);
                    responseString = reader.ReadToEnd();

                }
                response.Close();

                var result = JsonConvert.DeserializeObject<JObject>(responseString);

                return result;


            }
            catch (WebException we)
            {
                using (var stream = Rest.ErrorStream(we))
                using (var reader = new StreamReader(stream))
                {
                    responseString = reader.ReadToEnd();
                    Debug.WriteLine(reader.ReadToEnd());
                }
                var result = JsonConvert.DeserializeObject<JObject>(responseString);

                return result;

            }
            catch (Exception e)
            {
                string json = @"Internal Error";
                Debug.WriteLine(json + e.Message);

                var result = new JObject { { "Message", json }, { "Flag", false } };

                return result;
            }


        }

        /// <summary>
        /// Fetches the vehicle list from the "getVehicleMaster" endpoint, using the same GET and
        /// Flag handling as the other list proxies.
        /// </summary>
        [HttpGet]
        public JObject getListVehicle()
        {

            
            string url = prefix + baseUrl + "/api/Master/getVehicleMaster";
            WebRequest request = WebRequest.Create(url);
            request.Method = "GET";

            string token = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + token);
            string responseString = string.Empty;






            try
            {

                var response = request.GetResponse();
                using (var stream = response.GetResponseStream())
                {
                    var reader = new StreamReader(stream);
                    responseString = reader.ReadToEnd();

                }
                response.Close();

                var result = JsonConvert.DeserializeObject<JObject>(responseString);

                result.Add("Flag", true);


                return result;



            }
            catch (WebException we)
            {
                using (var stream = Rest.ErrorStream(we))
                using (var reader = new StreamReader(stream))
                {
                    responseString = reader.ReadToEnd();
                    Debug.WriteLine(reader.ReadToEnd());
                }
                var result = JsonConvert.DeserializeObject<JObject>(responseString);

                result.Add("Flag", false);

                return result;




            }
            catch (Exception e)
            {
                string json = @"Internal Error";
                Debug.WriteLine("Error : " + e.Message);

                var result = new JObject(new JProperty("Message", json));

                result.Add("Flag", false);

                return result;
            }
        }

        /// <summary>
        /// Fetches the vehicle brand list from "getListBrandVehicle" with the same GET, parse and
        /// Flag steps.
        /// </summary>
        [HttpGet]
        public JObject getListBrandVehicle()
        {
            string url = prefix + baseUrl + "/api/Master/getListBrandVehicle";
            WebRequest request = WebRequest.Create(url);
            request.Method = "GET";

            string token = GlobarVar.GetToken();
            request.Headers.Add("Authorization", "Bearer " + token);
            string responseString = string.Empty;

            try
            {

                var response = request.GetResponse();
                using (var stream = response.GetResponseStream())
                {
                    var reader = new StreamReader(stream);
                    responseString = reader.ReadToEnd();

                }
                response.Close();

                var result = JsonConvert.DeserializeObject<JObject>(responseString);

                result.Add("Flag", true);


                return result;



            }
            catch (WebException we)
            {
                using (var stream = Rest.ErrorStream(we))
                using (var reader = new StreamReader(stream))
                {
                    responseString = reader.ReadToEnd();
                    Debug.WriteLine(reader.ReadToEnd());
                }
                var result = JsonConvert.DeserializeObject<JObject>(responseString);

                result.Add("Flag", false);

                return result;




            }
            catch (Exception e)
            {
                string json = @"Internal Error";
                Debug.WriteLine("Error : " + e.Message);

                var result = new JObject(new JProperty("Message", json));

                result.Add("Flag", false);

                return result;
            }
        }
    }
}
