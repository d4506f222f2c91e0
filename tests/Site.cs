using System.Net;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace RFID_TMS.Tests;

/// <summary>A browser-like client of the started program: keeps cookies, follows no redirects.</summary>
public class Site
{
    public const string Root = "http://127.0.0.1:8080";
    public readonly CookieContainer Cookies = new CookieContainer();
    public readonly HttpClient Http;

    public Site()
    {
        Http = new HttpClient(new HttpClientHandler { CookieContainer = Cookies, AllowAutoRedirect = false })
        { BaseAddress = new Uri(Root), Timeout = TimeSpan.FromSeconds(120) };
    }

    public async Task<(HttpStatusCode Status, string Body)> Get(string path)
    {
        var r = await Http.GetAsync(path);
        return (r.StatusCode, await r.Content.ReadAsStringAsync());
    }

    public const string AdminId = "7d0b8f3e-5a41-4c52-9a3e-1f6d2c8b0a11";

    /// <summary>Posts the sign-in form; a refused sign-in answers 200 with the form again.</summary>
    public Task<HttpResponseMessage> SignIn(string user = "admin", string password = "Admin#123") =>
        Http.PostAsync("/Account/Login", new FormUrlEncodedContent(new Dictionary<string, string>
            { ["UserName"] = user, ["Password"] = password, ["returnUrl"] = "" }));

    /// <summary>Posts form fields with the page's antiforgery token in the header, as site.js does.</summary>
    public async Task<(HttpStatusCode Status, string Body)> PostForm(string path, Dictionary<string, string> form, string token = null)
    {
        var request = new HttpRequestMessage(HttpMethod.Post, path) { Content = new FormUrlEncodedContent(form) };
        if (token != null) request.Headers.Add("__RequestVerificationToken", token);
        var r = await Http.SendAsync(request);
        return (r.StatusCode, await r.Content.ReadAsStringAsync());
    }

    /// <summary>Opens a page (200 expected) and returns its antiforgery token.</summary>
    public async Task<string> OpenPage(string path)
    {
        var (status, body) = await Get(path);
        Assert.True(status == HttpStatusCode.OK, path + ": " + status + " " + body);
        var m = Regex.Match(body, "name=\"__RequestVerificationToken\" type=\"hidden\" value=\"([^\"]+)\"");
        return m.Success ? m.Groups[1].Value : null;
    }

    /// <summary>Opens a page, posts fields to an action with its token, checks success and returns the new record's id.</summary>
    public async Task<string> Store(string page, string action, params (string, string)[] fields)
    {
        var token = await OpenPage(page);
        var (status, body) = await PostForm(action, fields.ToDictionary(f => f.Item1, f => f.Item2), token);
        Assert.True(status == HttpStatusCode.OK, action + ": " + body);
        var reply = JsonDocument.Parse(body).RootElement;
        Assert.True(reply.GetProperty("success").GetBoolean(), action + ": " + body);
        return reply.TryGetProperty("id", out var id) ? id.GetString() : null;
    }

    /// <summary>The data rows of a JSON action; a Flag the controller added must be true.</summary>
    public async Task<List<JsonElement>> Rows(string path)
    {
        var reply = await GetJson(path);
        Assert.True(!reply.TryGetProperty("Flag", out var flag) || flag.GetBoolean(), path + ": " + reply);
        return reply.GetProperty("data").EnumerateArray().ToList();
    }

    public static bool Has(List<JsonElement> rows, string field, string value) =>
        rows.Any(r => r.TryGetProperty(field, out var v) && v.ToString() == value);

    public async Task<JsonElement> PostJson(string path, object body)
    {
        var r = await Http.PostAsync(path, new StringContent(JsonSerializer.Serialize(body), System.Text.Encoding.UTF8, "application/json"));
        var text = await r.Content.ReadAsStringAsync();
        Assert.True(r.StatusCode == HttpStatusCode.OK, path + ": " + r.StatusCode + " " + text);
        return JsonDocument.Parse(text).RootElement;
    }

    /// <summary>A page's form after Edit on a list row, as site.js fills it: each field takes the row's
    /// value of its name, or of its data-field.</summary>
    public async Task<Dictionary<string, string>> Edited(string page, string formId, JsonElement row)
    {
        var (_, html) = await Get(page);
        var form = Regex.Match(html, "<form id=\"" + formId + "\".*?</form>", RegexOptions.Singleline).Value;
        var fields = new Dictionary<string, string>();
        foreach (Match m in Regex.Matches(form, "<(?:input|select|textarea)[^>]*>"))
        {
            var name = Regex.Match(m.Value, "name=\"([^\"]+)\"").Groups[1].Value;
            var field = Regex.Match(m.Value, "data-field=\"([^\"]+)\"").Groups[1].Value;
            fields[name] = row.TryGetProperty(name, out var v) || row.TryGetProperty(field, out v) ? v.ToString() : "";
        }
        return fields;
    }

    static readonly Lazy<Task<Site>> Admin = new Lazy<Task<Site>>(async () => { var s = new Site(); await s.SignIn(); return s; });

    /// <summary>Runs SQL through the query tool (Query/getResultQuery), signed in as admin, and returns its answer.</summary>
    public async Task<JsonElement> Sql(string sql) => await (await Admin.Value).GetJson("/Query/getResultQuery?id=" + Uri.EscapeDataString(sql));

    public async Task<JsonElement> GetJson(string path)
    {
        var (status, body) = await Get(path);
        Assert.True(status == HttpStatusCode.OK, path + ": " + status + " " + body);
        return JsonDocument.Parse(body).RootElement;
    }
}
