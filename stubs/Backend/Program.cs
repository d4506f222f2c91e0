// Stand-in for the backend API server, a separate program with its own business logic that is not
// rebuilt here. It issues bearer tokens at POST /TOKEN and refuses /api calls without one.
// Usage: Backend <port>
using System.Collections.Concurrent;

var builder = WebApplication.CreateBuilder();
builder.Logging.ClearProviders();
builder.WebHost.UseUrls("http://127.0.0.1:" + args[0]);
var app = builder.Build();
var tokens = new ConcurrentDictionary<string, string>();

app.MapPost("/TOKEN", async (HttpRequest request) =>
{
    var form = await request.ReadFormAsync();
    string user = form["username"], password = form["password"];
    if (form["grant_type"] != "password" || string.IsNullOrEmpty(user) || string.IsNullOrEmpty(password))
        return Results.Json(new { error = "invalid_grant", error_description = "The user name or password is incorrect." }, statusCode: 400);
    var token = Convert.ToBase64String(Guid.NewGuid().ToByteArray()) + Convert.ToBase64String(Guid.NewGuid().ToByteArray());
    tokens[token] = user;
    return Results.Json(new { access_token = token, token_type = "bearer", expires_in = 86399, userName = user });
});

app.Map("/api/{**path}", (HttpContext context, string path) =>
{
    var auth = context.Request.Headers.Authorization.ToString();
    if (!auth.StartsWith("Bearer ") || !tokens.ContainsKey(auth.Substring(7)))
        return Results.Json(new { Message = "Authorization has been denied for this request." }, statusCode: 401);
    return Results.Json(new { Message = "No endpoint api/" + path }, statusCode: 404);
});

app.Run();
