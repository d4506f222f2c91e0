using System.Net;
using System.Text.Json;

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

    public async Task<JsonElement> GetJson(string path)
    {
        var (status, body) = await Get(path);
        Assert.True(status == HttpStatusCode.OK, path + ": " + status + " " + body);
        return JsonDocument.Parse(body).RootElement;
    }
}
