using System.Collections.Generic;
using System.Security.Claims;
using System.Web.Helpers;
using System.Web.Http;
using System.Web.Mvc;
using System.Web.Routing;
using System.Web.Script.Serialization;
using System.Web.Security;

namespace RFID_TMS
{
    public class MvcApplication : System.Web.HttpApplication
    {
        protected void Application_Start()
        {
            GlobalConfiguration.Configure(config =>
            {
                config.MapHttpAttributeRoutes();
                config.Routes.MapHttpRoute("DefaultApi", "api/{controller}/{id}", new { id = RouteParameter.Optional });
            });
            RouteTable.Routes.IgnoreRoute("{resource}.axd/{*pathInfo}");
            RouteTable.Routes.MapRoute("Default", "{controller}/{action}/{id}",
                new { controller = "Home", action = "Index", id = UrlParameter.Optional });
            AntiForgeryConfig.UniqueClaimTypeIdentifier = ClaimTypes.NameIdentifier;
        }

        /// <summary>
        /// fastcgi-mono-server4 rebuilds header names from FastCGI params with '-' for every '_', so
        /// the pages' "__RequestVerificationToken" header arrives as "--RequestVerificationToken";
        /// this gives it back the name that the antiforgery checks read.
        /// </summary>
        protected void Application_BeginRequest(object sender, System.EventArgs e)
        {
            var token = Request.Headers["--RequestVerificationToken"];
            if (token == null) return;
            var readOnly = typeof(System.Collections.Specialized.NameObjectCollectionBase).GetProperty("IsReadOnly",
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            readOnly.SetValue(Request.Headers, false);
            Request.Headers.Set("__RequestVerificationToken", token);
            readOnly.SetValue(Request.Headers, true);
        }

        /// <summary>
        /// Turns the forms-authentication ticket into the claims the code reads: NameIdentifier
        /// (AspNetUsers.Id, for GetUserId) and UserId, Name, JobPosition, Phone, Id.
        /// </summary>
        protected void Application_AuthenticateRequest(object sender, System.EventArgs e)
        {
            var forms = Context.User == null ? null : Context.User.Identity as FormsIdentity;
            if (forms == null) return;
            var identity = new ClaimsIdentity("Forms");
            identity.AddClaim(new Claim(ClaimTypes.NameIdentifier, forms.Ticket.Name));
            foreach (var claim in new JavaScriptSerializer().Deserialize<Dictionary<string, string>>(forms.Ticket.UserData))
                identity.AddClaim(new Claim(claim.Key, claim.Value ?? ""));
            Context.User = new ClaimsPrincipal(identity);
        }
    }
}
