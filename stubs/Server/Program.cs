// Stands in for the program's web server (script.common.IUrl in src/script/common/MouseStyle.cs: the
// /index.php actions of controllers sapi and sapis), its download host (version file, pictures, model
// bundles) and the IP location look-up of src/script/common/Render.cs. Listens on 127.0.0.1; the program
// reaches it as its HTTP proxy (http_proxy=http://127.0.0.1:PORT), so routing ignores the host name.
// Seed data: data/*.json beside the binary; what a run adds: store.json under --data-dir.
using System.Text;
using System.Text.Json.Nodes;
using DesignHubServer;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http.Features;

string Arg(string name, string def) { int i = Array.IndexOf(args, name); return i >= 0 && i + 1 < args.Length ? args[i + 1] : def; }
int port = int.Parse(Arg("--port", "8765"));
string dataDir = Arg("--data-dir", null) ?? Directory.CreateTempSubdirectory("designhub-server-").FullName;
var db = new Store(Path.Combine(AppContext.BaseDirectory, "data"), dataDir);
var api = new Api(db);

var builder = WebApplication.CreateSlimBuilder();
builder.Logging.ClearProviders();
builder.WebHost.ConfigureKestrel(k => { k.Listen(System.Net.IPAddress.Loopback, port); k.Limits.MaxRequestBodySize = null; });
builder.Services.Configure<FormOptions>(o => { o.ValueLengthLimit = int.MaxValue; o.MultipartBodyLengthLimit = long.MaxValue; });
var app = builder.Build();

app.Run(async ctx =>
{
    var req = ctx.Request;
    var form = req.HasFormContentType ? await req.ReadFormAsync() : null;
    string path = req.Path.Value ?? "/";
    var (status, type, body) = path switch
    {
        "/index.php" => (200, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(api.Handle(new Fields(req.Query, form)))),
        "/version/design/pc.json" => (200, "application/json; charset=utf-8", db.VersionFile()),
        "/location/ip" => (200, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(api.Locate(ctx.Connection.RemoteIpAddress?.ToString()))),
        _ => Files.Get(db, path)
    };
    ctx.Response.StatusCode = status;
    ctx.Response.ContentType = type;
    await ctx.Response.Body.WriteAsync(body);
});

await app.StartAsync();
var bound = new Uri(app.Services.GetRequiredService<Microsoft.AspNetCore.Hosting.Server.IServer>()
    .Features.Get<IServerAddressesFeature>().Addresses.First());
Console.WriteLine($"listening on 127.0.0.1:{bound.Port} (data {dataDir})");
await app.WaitForShutdownAsync();

namespace DesignHubServer
{
    /// <summary>Request fields: form fields first (POST), then the query; of repeated fields the last non-empty one.</summary>
    public class Fields(IQueryCollection query, IFormCollection form)
    {
        public string this[string name]
        {
            get
            {
                string Last(Microsoft.Extensions.Primitives.StringValues v) => v.LastOrDefault(s => !string.IsNullOrEmpty(s));
                return (form != null ? Last(form[name]) : null) ?? Last(query[name]) ?? "";
            }
        }
        public int Int(string name, int def) => int.TryParse(this[name], out int v) ? v : def;
    }
}
