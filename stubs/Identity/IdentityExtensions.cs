// Stand-in for the part of the Microsoft.AspNet.Identity package (not served here) that the web
// app calls: the user id of a signed-in identity, read from its NameIdentifier claim.
using System.Security.Claims;
using System.Security.Principal;

namespace Microsoft.AspNet.Identity
{
    public static class IdentityExtensions
    {
        public static string GetUserId(this IIdentity identity)
        {
            var claim = (identity as ClaimsIdentity)?.FindFirst(ClaimTypes.NameIdentifier);
            return claim?.Value;
        }
    }
}
