// Stand-ins, on 127.0.0.1, for two servers the app needs and that can't be had here:
// - the module cloud (the app names https://cloud-api.example/v1/): GET v1/Test answers 200, and
//   POST v1/activations, the licence activation, always refuses;
// - the host program's WebApp: GET api.json/Common/GetGlobalWebSettings.
// Arguments: --cloud-port, --cloud-cert and --cloud-key (a PEM certificate for cloud-api.example),
// --webapp-port, --webapp-path (the path the WebApp lives under, e.g. /easyjob; default none).
using System.Security.Cryptography.X509Certificates;

var settings = new ConfigurationBuilder().AddCommandLine(args).Build();
var cloudPort = int.Parse(settings["cloud-port"] ?? "443");
var webAppPort = int.Parse(settings["webapp-port"] ?? "5081");
var webAppPath = settings["webapp-path"] ?? "";

var builder = WebApplication.CreateSlimBuilder();
builder.WebHost.ConfigureKestrel(kestrel =>
{
    kestrel.Listen(System.Net.IPAddress.Loopback, webAppPort);
    if (settings["cloud-cert"] is { } cert)
    {
        var certificate = X509Certificate2.CreateFromPemFile(cert, settings["cloud-key"]);
        kestrel.Listen(System.Net.IPAddress.Loopback, cloudPort, listen => listen.UseHttps(certificate));
    }
});
var app = builder.Build();

// The module cloud answers only on its own port.
var cloud = app.MapGroup("/v1").AddEndpointFilter(async (context, next) =>
    context.HttpContext.Connection.LocalPort == cloudPort ? await next(context) : Results.NotFound());
cloud.MapGet("/Test", () => Results.Ok());
cloud.MapPost("/activations", () => Results.Problem("This installation can't be activated here.", statusCode: StatusCodes.Status403Forbidden));

app.MapGet(webAppPath + "/api.json/Common/GetGlobalWebSettings", (HttpContext context) =>
    context.Connection.LocalPort == webAppPort
        ? Results.Json(new { Culture = "de-DE", TimeZone = TimeZoneInfo.Local.Id })
        : Results.NotFound());

app.Run();
