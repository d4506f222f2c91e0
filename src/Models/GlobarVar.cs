using System.Web;

namespace RFID_TMS.Models
{
    public static class GlobarVar
    {
        /// <summary>The backend API's bearer token, kept in the session at sign-in.</summary>
        public static string GetToken()
        {
            return HttpContext.Current.Session["token"] as string;
        }
    }
}
