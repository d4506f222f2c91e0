/*
 * Signs users in and out with forms authentication. A sign-in must pass two checks in turn: the
 * password hash in AspNetUsers, then the backend token endpoint with the same credentials. Only
 * after both does it fill the session and issue the cookie, whose user data
 * Application_AuthenticateRequest turns back into claims on later requests.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Web;
using System.Web.Mvc;
using System.Web.Script.Serialization;
using System.Web.Security;
using Microsoft.AspNet.Identity;
using Newtonsoft.Json.Linq;
using RFID_TMS.Dal;

namespace RFID_TMS.Controllers
{
    public class AccountController : Controller
    {
        private MTSContext db = new MTSContext();

        [AllowAnonymous]
        public ActionResult Login(string returnUrl)
        {
            ViewBag.ReturnUrl = returnUrl;
            return View();
        }

        [HttpPost]
        [AllowAnonymous]
        public ActionResult Login(string UserName, string Password, string returnUrl)
        {
            ViewBag.ReturnUrl = returnUrl;
            var user = db.AspNetUsers.FirstOrDefault(u => u.UserName == UserName);
            // A missing user and a wrong password get the same message.
            if (user == null || new PasswordHasher().VerifyHashedPassword(user.PasswordHash, Password) != PasswordVerificationResult.Success)
            {
                ViewBag.Message = "Invalid user name or password.";
                return View();
            }
            try
            {
                using (var client = new WebClient())
                {
                    // WebClient throws WebException on a non-success reply, such as the 400 the
                    // token endpoint gives for an empty user name or password.
                    var reply = client.UploadValues(Rest.URL_LOGIN, new NameValueCollection
                        { { "grant_type", "password" }, { "username", UserName }, { "password", Password } });
                    // GlobarVar.GetToken reads this token for backend calls; a reply without
                    // access_token stores null.
                    Session["token"] = (string)JObject.Parse(System.Text.Encoding.UTF8.GetString(reply))["access_token"];
                }
            }
            catch (WebException)
            {
                ViewBag.Message = "The backend refused the sign-in.";
                return View();
            }
            // Null when the user has no ZUSER_ROLES row.
            Session["RoleId"] = db.ZUSER_ROLES.Where(r => r.Id == user.Id).Select(r => r.RoleId).FirstOrDefault();

            var claims = new Dictionary<string, string>
            {
                { "UserId", user.UserId }, { "Name", user.Name }, { "JobPosition", user.JobPosition }, { "Phone", user.Phone }, { "Id", user.Id }
            };
            // The ticket name is AspNetUsers.Id, which becomes the NameIdentifier claim. The
            // ticket lasts 60 minutes, is not persistent and carries the claims above as JSON.
            var ticket = new FormsAuthenticationTicket(1, user.Id, System.DateTime.Now, System.DateTime.Now.AddMinutes(60), false,
                new JavaScriptSerializer().Serialize(claims));
            Response.Cookies.Add(new HttpCookie(FormsAuthentication.FormsCookieName, FormsAuthentication.Encrypt(ticket)) { HttpOnly = true });

            // A local returnUrl wins. Next comes the first viewable menu Url of the user's roles,
            // then Home/Index. A non-local returnUrl is ignored.
            if (Url.IsLocalUrl(returnUrl)) return Redirect(returnUrl);
            string page = MenuAccess.getOneMenuName(user.Id);
            if (page == null) return RedirectToAction("Index", "Home");
            return Redirect("~/" + page);
        }

        [HttpPost]
        public ActionResult LogOff()
        {
            FormsAuthentication.SignOut();
            // Abandoning the session also drops the backend token and RoleId.
            Session.Abandon();
            return RedirectToAction("Login", "Account");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) db.Dispose();
            base.Dispose(disposing);
        }
    }
}
