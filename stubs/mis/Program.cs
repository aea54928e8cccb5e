// Stand-in for the MIS site https://www.ependyseis.gr/mis/ and for the stats address
// http://stats.example/robo/neoi2016.php, which sNeoi2016 drives; not the real site.
// It serves what shared/mis-site.md lists (pages in pages/), keeps one account, one
// modification request ("mod") and one control request ("ctl") in memory, and writes
// the whole state to a JSON file after each change.
// Usage: mis <user> <password> <state.json> <cert.pem> <key.pem>
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text.Encodings.Web;
using System.Text.Json;

var (user, password, statePath) = (args[0], args[1], args[2]);
var cert = X509Certificate2.CreateFromPemFile(args[3], args[4]);
var session = Guid.NewGuid().ToString("N");
var state = new State();
var json = new JsonSerializerOptions(JsonSerializerDefaults.Web) { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

var builder = WebApplication.CreateBuilder();
builder.Logging.ClearProviders();
builder.WebHost.ConfigureKestrel(k =>
{
    k.Listen(IPAddress.Loopback, 80);
    k.Listen(IPAddress.Loopback, 443, l => l.UseHttps(cert));
});
var app = builder.Build();

// every page but the login page and the stats address wants the session cookie
app.Use(async (c, next) =>
{
    var p = c.Request.Path.Value;
    if (p == "/mis/" || p == "/mis/login" || p.StartsWith("/robo/") || c.Request.Cookies["mis"] == session) await next();
    else c.Response.Redirect("/mis/");
});

IResult Page(string name) => Results.Content(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "pages", name)), "text/html; charset=utf-8");
IResult Change(Action change)
{
    lock (state)
    {
        change();
        File.WriteAllText(statePath, JsonSerializer.Serialize(state, json));
    }
    return Results.Ok();
}

app.MapGet("/mis/", () => Page("login.html"));
app.MapPost("/mis/login", (HttpContext c) =>
{
    if (c.Request.Form["user"] != user || c.Request.Form["password"] != password) return Results.Redirect("/mis/");
    c.Response.Cookies.Append("mis", session);
    return Results.Redirect("/mis/main.html");
});
app.MapGet("/mis/{page}.html", (string page) => Page(page + ".html"));

app.MapGet("/mis/api/req", (string k) => state.Requests[k]);
app.MapPost("/mis/api/rows", (string k, string c, Dictionary<string, string> row) =>
{
    Change(() => { row["id"] = (++state.NextId).ToString(); state.Requests[k].Cards[c].Add(row); });
    return row;
});
app.MapPost("/mis/api/delete", (string k, string c, string id) => Change(() => state.Requests[k].Cards[c].RemoveAll(r => r["id"] == id)));
app.MapPost("/mis/api/plan", (string k, [Microsoft.AspNetCore.Mvc.FromBody] string plan) => Change(() => state.Requests[k].Plan = plan));
app.MapPost("/mis/api/save", (string k, string s) => Change(() => state.Requests[k].Saves.Add(s)));
app.MapPost("/robo/neoi2016.php", async (HttpRequest r) =>
{
    var body = await new StreamReader(r.Body).ReadToEndAsync();
    return Change(() => state.Stats.Add(body));
});

app.Run();

class Request
{
    public Dictionary<string, List<Dictionary<string, string>>> Cards { get; } = new();
    public string Plan { get; set; } = "";
    public List<string> Saves { get; } = new();
    public Request(params string[] cards) { foreach (var c in cards) Cards[c] = new(); }
}

class State
{
    public Dictionary<string, Request> Requests { get; } = new()
    {
        ["mod"] = new Request("step22_0", "step22_1", "step22_2", "step22_3"),
        ["ctl"] = new Request("step23_0"),
    };
    public List<string> Stats { get; } = new();
    public int NextId { get; set; }
}
