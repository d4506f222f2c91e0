/*
 * Checks sign-in, sign-out and page access on the running site through a Site helper. xUnit builds
 * a new test class instance for each test, so each test starts with its own Site and cookies.
 * Signed-in state is read from the cookie container, not from pages. Most checks read a 302 Found
 * and its Location header rather than the page it points to. The last test calls the backend on
 * port 8090 directly, without the site.
 */
using System.Net;

namespace RFID_TMS.Tests;

public class AccountTests
{
    readonly Site site = new Site();

    /// <summary>
    /// Counts as signed in only while the .MONOAUTH cookie for Site.Root exists and is non-empty,
    /// so a cookie emptied by log off reads as signed out.
    /// </summary>
    bool SignedIn => site.Cookies.GetCookies(new Uri(Site.Root)).Any(c => c.Name == ".MONOAUTH" && c.Value != "");

    [Fact]
    public async Task Sign_in_shows_the_user_and_menus_and_log_off_ends_it()
    {
        var r = await site.SignIn();
        Assert.Equal(HttpStatusCode.Found, r.StatusCode);
        // The default sign-in is the administrator, whose landing page is the Role page.
        Assert.Equal("/Admin/Role", r.Headers.Location.OriginalString);
        Assert.True(SignedIn);

        var (_, home) = await site.Get("/");
        Assert.Contains("Signed in as <b>Administrator</b>", home);
        Assert.Contains("href=\"/Master/Tire\"", home);

        // Log off is a POST with no body; its own response carries the redirect to the login page.
        var off = await site.Http.PostAsync("/Account/LogOff", null);
        Assert.Equal("/Account/Login", off.Headers.Location.OriginalString);
        // After log off, a page that needs sign-in answers with a redirect instead of rendering.
        var (status, _) = await site.Get("/Admin/Role");
        Assert.Equal(HttpStatusCode.Found, status);
        Assert.False(SignedIn);
    }

    [Fact]
    public async Task A_wrong_password_is_refused_with_a_message()
    {
        var r = await site.SignIn("admin", "wrong");
        Assert.Equal(HttpStatusCode.OK, r.StatusCode);
        Assert.Contains("Invalid user name or password.", await r.Content.ReadAsStringAsync());
        Assert.False(SignedIn);
        // An unknown user name gets the same message as a wrong password for a known one.
        Assert.Contains("Invalid user name or password.", await (await site.SignIn("nobody", "x")).Content.ReadAsStringAsync());
    }

    [Fact]
    public async Task A_page_opens_for_a_role_that_grants_it()
    {
        await site.SignIn();
        await site.OpenPage("/Admin/Role");
    }

    [Fact]
    public async Task A_page_the_role_lacks_redirects_to_the_users_first_menu()
    {
        var r = await site.SignIn("operator", "Operator#123");
        // The operator's role lacks the Role menu, so its landing page is its first menu,
        // InboundAtStore.
        Assert.Equal("/Process/InboundAtStore", r.Headers.Location.OriginalString);
        var role = await site.Http.GetAsync("/Admin/Role");
        Assert.Equal(HttpStatusCode.Found, role.StatusCode);
        // A page the role lacks redirects to that same first menu, not to login.
        Assert.Equal("/Process/InboundAtStore", role.Headers.Location.OriginalString);
        // Pages that check no menu of their own: the add-vehicle form goes by Vehicle, NCI by its menu.
        Assert.Equal("/Master/Vehicle", (await site.Http.GetAsync("/Master/AddVehicle")).Headers.Location.OriginalString);
        // Only the redirect itself is checked for NCI, not where it points.
        Assert.Equal(HttpStatusCode.Found, (await site.Http.GetAsync("/Process/NCI")).StatusCode);
    }

    [Fact]
    public async Task Without_a_session_role_a_page_goes_to_login()
    {
        await site.SignIn();
        // A new session (the old cookie dropped) keeps the sign-in cookie but has no RoleId.
        foreach (Cookie c in site.Cookies.GetCookies(new Uri(Site.Root)))
            if (c.Name == "ASP.NET_SessionId") c.Expired = true;
        var role = await site.Http.GetAsync("/Admin/Role");
        // Expiring the session cookie alone is enough to send a signed-in user to login.
        Assert.Equal("/Account/Login", role.Headers.Location.OriginalString);
        // SysSetting goes by the user's first menu, which then sends the user to login.
        Assert.Equal(HttpStatusCode.Found, (await site.Http.GetAsync("/Master/SysSetting")).StatusCode);
    }

    [Fact]
    public async Task A_stranger_is_sent_to_login()
    {
        var r = await site.Http.GetAsync("/Admin/Role");
        Assert.Equal(HttpStatusCode.Found, r.StatusCode);
        // A visitor who never signed in goes to login with the requested page kept in ReturnUrl.
        Assert.StartsWith("/Account/Login?ReturnUrl=", r.Headers.Location.OriginalString);
    }

    [Fact]
    public async Task The_backend_refuses_calls_without_a_token()
    {
        var backend = new HttpClient { BaseAddress = new Uri("http://127.0.0.1:8090") };
        // Without a bearer token the backend answers 401 rather than redirecting.
        Assert.Equal(HttpStatusCode.Unauthorized, (await backend.GetAsync("/api/Master/getListSupplier")).StatusCode);
        var token = await backend.PostAsync("/TOKEN", new FormUrlEncodedContent(new Dictionary<string, string>
            { ["grant_type"] = "password", ["username"] = "admin", ["password"] = "" }));
        // A password grant with an empty password is refused with 400 and invalid_grant.
        Assert.Equal(HttpStatusCode.BadRequest, token.StatusCode);
        Assert.Contains("invalid_grant", await token.Content.ReadAsStringAsync());
    }
}
