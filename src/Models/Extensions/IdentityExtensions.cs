/*
 * Extension methods on IIdentity each read one fixed claim type from the signed-in user and return
 * its value as a string.
 */
using System.Security.Principal;
using System.Security.Claims;

namespace RFID_TMS.Models.Extensions
{
    public static class IdentityExtensions
    {
        //---------------------------< Get Property Identity User >-------------------
        public static string GetIdUser(this IIdentity identity)
        {
            // The direct cast throws InvalidCastException for any identity that is not a
            // ClaimsIdentity, and FindFirst takes only the first claim of that type.
            var claim = ((ClaimsIdentity)identity).FindFirst("UserId");
            // A missing claim gives an empty string, never null, so callers test for empty.
            return claim != null ? claim.Value : string.Empty;
        }
        public static string GetName(this IIdentity identity)
        {
            var claim = ((ClaimsIdentity)identity).FindFirst("Name");
            return claim != null ? claim.Value : string.Empty;
        }
        public static string GetJobPosition(this IIdentity identity)
        {
            var claim = ((ClaimsIdentity)identity).FindFirst("JobPosition");
            return claim != null ? claim.Value : string.Empty;
        }
        public static string GetPhone(this IIdentity identity)
        {
            var claim = ((ClaimsIdentity)identity).FindFirst("Phone");
            return claim != null ? claim.Value : string.Empty;
        }
        /// <summary>
        /// Reads the "Id" claim, which is separate from the "UserId" claim read by GetIdUser.
        /// </summary>
        public static string GetId(this IIdentity identity)
        {
            var claim = ((ClaimsIdentity)identity).FindFirst("Id");
            return claim != null ? claim.Value : string.Empty;
        }
    }
}
