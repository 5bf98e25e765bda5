// Example of the component library PrilaTo.Core.Razor: a Blazor Server program that does what a
// caller of the library does (AddPrilaToApplication against the PrilaTo API, the device services the
// library's parts inject) and places the parts that no page of the app places.
using CoreRazor.Components;
using CoreRazor.Services;
using PrilaTo.Core.Razor.Extensions;
using PrilaTo.Core.Razor.Services;

var builder = WebApplication.CreateBuilder(args);
builder.WebHost.UseStaticWebAssets();
builder.Logging.SetMinimumLevel(LogLevel.Warning);
if (string.IsNullOrEmpty(builder.Configuration["urls"]))
{
    builder.WebHost.UseUrls("http://127.0.0.1:5190");
}

builder.Services.AddRazorComponents().AddInteractiveServerComponents();

builder.Services.AddPrilaToApplication(options =>
{
    options.ApplicationName = "CoreRazorExample";
    // The PrilaTo API (stubs/PrilaToApi); another one can be named with --PrilaToApi=<uri>.
    options.ApiUri = new Uri(builder.Configuration["PrilaToApi"] ?? "http://127.0.0.1:5180/");
});

// Device services the library's parts inject and a caller provides.
builder.Services.AddSingleton<IVibratorService, ConsoleVibratorService>();
builder.Services.AddSingleton<IZebraService, MockZebraService>();
// CorsSafeImage loads images through a plain HttpClient.
builder.Services.AddScoped(_ => new HttpClient());

var app = builder.Build();

// An unknown address gets the host page, whose router shows the library's 404 view.
app.UseStatusCodePagesWithReExecute("/");
app.UseAntiforgery();
app.MapStaticAssets();
app.MapRazorComponents<App>()
    .AddInteractiveServerRenderMode()
    .AddAdditionalAssemblies(typeof(PrilaTo.Core.Razor.CoreRazor).Assembly);

app.Run();
