/*
 * Checks that a fresh client gets the landing page at the root, and that posting BackToLogin
 * answers Found with a redirect to the root.
 */
using System.Net;

namespace RFID_TMS.Tests;

public class HomeTests
{
    [Fact]
    public async Task Start_serves_the_landing_page()
    {
        var (status, body) = await new Site().Get("/");
        Assert.Equal(HttpStatusCode.OK, status);
        Assert.Contains("Welcome to RFID Tyre Management", body);
        var back = await new Site().Http.PostAsync("/Home/BackToLogin", null);
        Assert.Equal(HttpStatusCode.Found, back.StatusCode);
        Assert.Equal("/", back.Headers.Location.OriginalString);
    }
}
