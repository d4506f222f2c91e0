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

    public async Task<JsonElement> PostJson(string path, object body)
    {
        var r = await Http.PostAsync(path, new StringContent(JsonSerializer.Serialize(body), System.Text.Encoding.UTF8, "application/json"));
        var text = await r.Content.ReadAsStringAsync();
        Assert.True(r.StatusCode == HttpStatusCode.OK, path + ": " + r.StatusCode + " " + text);
        return JsonDocument.Parse(text).RootElement;
    }

    /// <summary>Runs SQL through the query tool (Query/getResultQuery) and returns its answer.</summary>
    public Task<JsonElement> Sql(string sql) => GetJson("/Query/getResultQuery?id=" + Uri.EscapeDataString(sql));

    public async Task<JsonElement> GetJson(string path)
    {
        var (status, body) = await Get(path);
        Assert.True(status == HttpStatusCode.OK, path + ": " + status + " " + body);
        return JsonDocument.Parse(body).RootElement;
    }
}
