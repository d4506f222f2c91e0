// Stand-in for the backend API server, a separate program with its own business logic that is not
// rebuilt here. It issues bearer tokens at POST /TOKEN, refuses /api calls without one, and keeps a
// plain record store: routes.txt beside it maps each endpoint the web app calls to an operation on a
// named record set (set, setrows, del, delrow, list, get, rows, detail, join, count, script); seed.json holds the look-up lists
// that nothing in the web app writes. Nothing is canned: every answer is read from the store.
// Usage: Backend <port> [SQLite database file of the SQL Server stand-in, for execScriptSql]
using System.Collections.Concurrent;
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;

var builder = WebApplication.CreateBuilder();
builder.Logging.ClearProviders();
builder.WebHost.UseUrls("http://127.0.0.1:" + args[0]);
var app = builder.Build();
var tokens = new ConcurrentDictionary<string, string>();
var store = new Store(Path.Combine(AppContext.BaseDirectory, "routes.txt"), Path.Combine(AppContext.BaseDirectory, "seed.json"),
    args.Length > 1 ? args[1] : null);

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

app.Map("/api/{**path}", async (HttpContext context, string path) =>
{
    var auth = context.Request.Headers.Authorization.ToString();
    if (!auth.StartsWith("Bearer ") || !tokens.ContainsKey(auth.Substring(7)))
        return Results.Json(new { Message = "Authorization has been denied for this request." }, statusCode: 401);
    JsonObject body = null;
    if (context.Request.ContentLength > 0 || context.Request.Headers.TransferEncoding.Count > 0)
    {
        var text = await new StreamReader(context.Request.Body).ReadToEndAsync();
        try { body = JsonNode.Parse(text) as JsonObject; } catch (JsonException) { }
    }
    var (status, reply) = store.Handle(context.Request.Method, path, body ?? new JsonObject());
    return Results.Text(reply.ToJsonString(), "application/json", statusCode: status);
});

app.Run();

class Route
{
    public string Verb, Op, Set, Field;
    public string[] Segments;
    public Dictionary<string, string> Renames = new();
}

class Store
{
    readonly List<Route> routes = new();
    readonly Dictionary<string, List<JsonObject>> sets = new(StringComparer.OrdinalIgnoreCase);
    readonly Dictionary<string, int> counters = new();
    readonly string sqlite;

    public Store(string routesFile, string seedFile, string sqliteFile)
    {
        sqlite = sqliteFile;
        foreach (var line in File.ReadAllLines(routesFile))
        {
            var p = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (p.Length < 3 || p[0].StartsWith("#")) continue;
            var route = new Route { Verb = p[0], Segments = p[1].Split('/'), Op = p[2], Set = p.Length > 3 ? p[3] : "", Field = p.Length > 4 && p[4] != "-" ? p[4] : null };
            foreach (var pair in p.Skip(5).SelectMany(x => x.Split(',')).Select(x => x.Split('='))) route.Renames[pair[0]] = pair[1];
            routes.Add(route);
        }
        foreach (var (name, list) in JsonNode.Parse(File.ReadAllText(seedFile)).AsObject())
            sets[name] = list.AsArray().Select(r => r.DeepClone().AsObject()).ToList();
    }

    static string Rename(Route route, string name) => route.Renames.TryGetValue(name, out var to) ? to : name;

    List<JsonObject> Set(string name) => sets.TryGetValue(name, out var s) ? s : sets[name] = new List<JsonObject>();

    static string Text(JsonNode n) => n == null ? null : n.GetValueKind() == JsonValueKind.String ? n.GetValue<string>() : n.ToJsonString();

    static JsonObject Error(string message) => new JsonObject { ["success"] = false, ["message"] = message };

    public (int, JsonObject) Handle(string verb, string path, JsonObject body)
    {
        var all = path.Split('/').Select(Uri.UnescapeDataString).ToArray();
        // A trailing slash may be part of the call, or an empty last value: match either way.
        var candidates = all.Length > 1 && all[^1] == "" ? new[] { all, all[..^1] } : new[] { all };
        foreach (var segments in candidates)
        foreach (var route in routes)
        {
            if (!route.Verb.Equals(verb, StringComparison.OrdinalIgnoreCase) || route.Segments.Length != segments.Length) continue;
            var values = new List<(string, string)>();
            bool match = true;
            for (int i = 0; i < segments.Length && match; i++)
            {
                var s = route.Segments[i];
                if (s.StartsWith("{")) values.Add((Rename(route, s.Trim('{', '}')), segments[i]));
                else match = s.Equals(segments[i], StringComparison.OrdinalIgnoreCase);
            }
            if (!match) continue;
            var renamed = new JsonObject();
            foreach (var (k, v) in body) renamed[Rename(route, k)] = v?.DeepClone();
            // A POST look-up filters by its posted fields as a GET does by its path values.
            if (verb == "POST" && (route.Op == "list" || route.Op == "get" || route.Op == "rows" || route.Op == "detail"))
                foreach (var (k, v) in renamed) if (v is JsonValue) values.Add((k, Text(v)));
            lock (this) return Run(route, values, renamed);
        }
        return (404, Error("No such endpoint: api/" + path));
    }

    (int, JsonObject) Run(Route route, List<(string Name, string Value)> values, JsonObject body)
    {
        var set = Set(route.Set);
        switch (route.Op)
        {
            case "set":
            {
                var record = body.DeepClone().AsObject();
                foreach (var (name, value) in values) if (!name.StartsWith("_")) record[name] = value;
                var keys = route.Field.Split(',');
                if (keys.Length == 1 && (string.IsNullOrEmpty(Text(record[keys[0]])) || Text(record[keys[0]]) == "0"))
                {
                    counters[route.Set] = counters.GetValueOrDefault(route.Set) + 1;
                    record[keys[0]] = route.Set.Substring(0, Math.Min(3, route.Set.Length)).ToUpperInvariant() + "-" + counters[route.Set].ToString("D4");
                }
                // A record stored again keeps the date it was first stored.
                var stored = set.FirstOrDefault(r => keys.All(k => Text(r[k]) == Text(record[k])));
                if (Text(record["date_created"]) == null) record["date_created"] = Text(stored?["date_created"]) ?? DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                if (stored != null) set.Remove(stored);
                set.Add(record);
                return (200, new JsonObject { ["success"] = true, ["message"] = "Data saved", ["id"] = Text(record[keys[0]]) });
            }
            case "setrows":
            {
                // Each row of the JSON array in Field becomes a record, with the body's other fields.
                JsonArray rows = null;
                try { rows = JsonNode.Parse(Text(body[route.Field]) ?? "[]") as JsonArray; } catch (JsonException) { }
                foreach (var row in (rows ?? new JsonArray()).OfType<JsonObject>())
                {
                    var record = body.DeepClone().AsObject();
                    record.Remove(route.Field);
                    foreach (var (k, v) in row) record[k] = v?.DeepClone();
                    if (Text(record["date_created"]) == null) record["date_created"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    set.Add(record);
                }
                return (200, new JsonObject { ["success"] = true, ["message"] = (rows?.Count ?? 0) + " row(s) saved" });
            }
            case "del":
            {
                var keys = route.Field.Split(',');
                string KeyValue(string k) => values.Where(v => v.Name == k).Select(v => v.Value).FirstOrDefault() ?? Text(body[k]);
                int removed = set.RemoveAll(r => keys.All(k => Text(r[k]) == KeyValue(k)));
                return removed == 0 ? (404, Error("Data not found")) : (200, new JsonObject { ["success"] = true, ["message"] = "Data deleted" });
            }
            case "delrow":
            {
                // Field is "recordKey:rowKey": remove the rows whose rowKey matches from the data of the record.
                var k = route.Field.Split(':');
                string Value(string name) => values.Where(v => v.Name == name).Select(v => v.Value).FirstOrDefault() ?? Text(body[name]);
                int removed = 0;
                foreach (var r in set.Where(r => Text(r[k[0]]) == Value(k[0])))
                {
                    JsonArray rows = null;
                    try { rows = JsonNode.Parse(Text(r["data"]) ?? "[]") as JsonArray; } catch (JsonException) { }
                    if (rows == null) continue;
                    var kept = rows.Where(x => Text(x?[k[1]]) != Value(k[1])).Select(x => x?.DeepClone()).ToArray();
                    removed += rows.Count - kept.Length;
                    r["data"] = new JsonArray(kept).ToJsonString();
                }
                return removed == 0 ? (404, Error("Data not found")) : (200, new JsonObject { ["success"] = true, ["message"] = "Data deleted" });
            }
            case "list":
                return (200, Data(Filter(set, values)));
            case "get":
            {
                var found = Filter(set, values).ToList();
                return found.Count == 0 ? (404, Error("Data not found")) : (200, Data(found));
            }
            case "rows":
            case "detail":
            {
                // Each row of the JSON array in Field, with the scalar fields of its record.
                var records = Filter(set, values).ToList();
                if (records.Count == 0 && route.Op == "detail") return (404, Error("Data not found"));
                var rows = new List<JsonObject>();
                foreach (var r in records)
                {
                    JsonArray list = null;
                    try { list = JsonNode.Parse(Text(r[route.Field ?? "data"]) ?? "[]") as JsonArray; } catch (JsonException) { }
                    foreach (var row in (list ?? new JsonArray()).OfType<JsonObject>())
                    {
                        var merged = new JsonObject();
                        // The record's list fields (JSON array text) stay out of its rows.
                        foreach (var (k, v) in r) if (v is JsonValue && !(Text(v) ?? "").TrimStart().StartsWith("[")) merged[k] = v.DeepClone();
                        foreach (var (k, v) in row) merged[k] = v?.DeepClone();
                        rows.Add(merged);
                    }
                }
                return (200, Data(Filter(rows, values)));
            }
            case "join":
            {
                // Field is "set:field[:name=value]": the records of this set whose field is that of a
                // record of the other set that the path values (and name=value) match.
                var k = route.Field.Split(':');
                var picked = Filter(Set(k[0]), values.Concat(k.Skip(2).Select(x => x.Split('=')).Select(p => (p[0], p[1]))).ToList())
                    .Select(r => Text(r[k[1]])).ToHashSet();
                return (200, Data(set.Where(r => picked.Contains(Text(r[k[1]])))));
            }
            case "count":
                return (200, Data(Filter(set, values).GroupBy(r => Text(r[route.Field]) ?? "")
                    .Select(g => new JsonObject { ["name"] = g.Key, ["total"] = g.Count() })));
            case "script":
                return Script(Text(body["param"]));
        }
        return (500, Error("Unknown operation " + route.Op));
    }

    static JsonObject Data(IEnumerable<JsonObject> rows) => new JsonObject { ["data"] = new JsonArray(rows.Select(r => (JsonNode)r.DeepClone()).ToArray()) };

    // Path values filter the set: "from"/"to" bound date_created; "term" must be part of some field;
    // any other name is a field the records must equal, unless the value is "0" or empty or the
    // records have no such field; a year, month or date that a record lacks is read from its date_created.
    static IEnumerable<JsonObject> Filter(List<JsonObject> set, List<(string Name, string Value)> values)
    {
        IEnumerable<JsonObject> result = set;
        foreach (var (name, value) in values)
        {
            if (string.IsNullOrEmpty(value) || value == "0" || name.StartsWith("_")) continue;
            if (name == "term")
                result = result.Where(r => r.Any(f => (Text(f.Value) ?? "").Contains(value, StringComparison.OrdinalIgnoreCase)));
            else if (name == "from" || name == "to")
            {
                if (!DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out var bound)) continue;
                result = result.Where(r => !r.ContainsKey("date_created") || DateTime.TryParse(Text(r["date_created"]), CultureInfo.InvariantCulture, DateTimeStyles.None, out var d)
                    && (name == "from" ? d >= bound.Date : d < bound.Date.AddDays(1)));
            }
            else result = result.Where(r => r.ContainsKey(name) ? string.Equals(Text(r[name]), value, StringComparison.OrdinalIgnoreCase) : DatePart(r, name, value));
        }
        return result;
    }

    static bool DatePart(JsonObject r, string name, string value)
    {
        if (!DateTime.TryParse(Text(r["date_created"]), CultureInfo.InvariantCulture, DateTimeStyles.None, out var d)) return true;
        int part = name == "year" ? d.Year : name == "month" ? d.Month : name == "date" ? d.Day : -1;
        return part < 0 || int.TryParse(value, out var v) && v == part;
    }

    (int, JsonObject) Script(string script)
    {
        if (sqlite == null) return (500, Error("No database"));
        try
        {
            using var con = new Microsoft.Data.Sqlite.SqliteConnection("Data Source=" + sqlite);
            con.Open();
            using var cmd = con.CreateCommand();
            cmd.CommandText = script;
            using var reader = cmd.ExecuteReader();
            var rows = new List<JsonObject>();
            do
            {
                while (reader.Read())
                {
                    var row = new JsonObject();
                    for (int i = 0; i < reader.FieldCount; i++)
                        row[reader.GetName(i)] = reader.IsDBNull(i) ? null : JsonValue.Create(reader.GetValue(i).ToString());
                    rows.Add(row);
                }
            } while (reader.NextResult());
            var reply = Data(rows);
            reply["success"] = true;
            reply["message"] = reader.RecordsAffected + " row(s) affected";
            return (200, reply);
        }
        catch (Microsoft.Data.Sqlite.SqliteException e) { return (400, Error(e.Message)); }
    }
}
