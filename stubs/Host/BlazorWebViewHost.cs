// Stands in for the .NET MAUI host on Windows: the MAUI application with its WinUI window, and
// the WebView2 control in which BlazorWebView runs the app's root components. It runs the
// program's own start (MauiProgram, App -> MainWindow -> MainPage), then serves the page and
// root components of MainPage's BlazorWebView with Blazor Server, with the services that the
// program registered after AddMauiBlazorWebView; it adds only what a webview host provides.
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebView.Maui;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Maui.LifecycleEvents;
using PrilaTo.SelvaVel.Maui;
using PrilaTo.SelvaVel.Razor.DataAccess;
using PrilaTo.Stubs.EasyjobDatabase;

namespace WebViewHost;

public static class BlazorWebViewHost
{
    private const string WebViewScript = "<script src=\"_framework/blazor.webview.js\"[^>]*></script>";

    public static WebApplication Create(string[] args)
    {
        var mauiApp = MauiProgram.CreateMauiApp();

        // As MAUI does on Windows: the application creates its window, and each native window
        // is announced to the Windows lifecycle events.
        var application = mauiApp.Services.GetRequiredService<IApplication>();
        var window = (Microsoft.Maui.Controls.Window)application.CreateWindow(new ActivationState(new MauiContext(mauiApp.Services)));
        var nativeWindow = new Microsoft.UI.Xaml.Window();
        mauiApp.Services.GetRequiredService<ILifecycleEventService>()
            .InvokeEvents<WindowsLifecycle.OnWindowCreated>(nameof(WindowsLifecycle.OnWindowCreated), created => created(nativeWindow));
        var webView = (BlazorWebView)((ContentPage)window.Page!).Content;

        var builder = WebApplication.CreateBuilder(new WebApplicationOptions
        {
            Args = args,
            ApplicationName = typeof(BlazorWebViewHost).Assembly.GetName().Name
        });
        if (builder.Configuration["urls"] is null)
            builder.WebHost.UseUrls("http://127.0.0.1:0");
        builder.WebHost.UseStaticWebAssets();
        // MAUI's service provider validates no scopes.
        builder.Host.UseDefaultServiceProvider(options =>
        {
            options.ValidateScopes = false;
            options.ValidateOnBuild = false;
        });

        builder.Services.AddServerSideBlazor(options =>
        {
            foreach (var rootComponent in webView.RootComponents)
                options.RootComponents.RegisterForJavaScript(rootComponent.ComponentType!, rootComponent.Selector!);
        });

        // The app's services, less the no-op logger factory that MauiAppBuilder.Build adds when
        // none is registered, which would silence the host's logging.
        foreach (var service in BlazorWebViewServiceCollectionExtensions.Services!.Skip(BlazorWebViewServiceCollectionExtensions.Count))
        {
            var implementationType = service.IsKeyedService ? service.KeyedImplementationType : service.ImplementationType;
            if (implementationType != typeof(NullLoggerFactory))
                builder.Services.Add(service);
        }

        // SQL Server can't be had: the host program's database is the SQLite stand-in.
        builder.Services.Replace(ServiceDescriptor.Scoped<IDbContextFactory<EasyjobContext>, SqliteEasyjobContextFactory>());

        var app = builder.Build();

        // The host page and its folder, as BlazorWebView loads them: relative to the program.
        var hostPagePath = Path.Combine(AppContext.BaseDirectory, webView.HostPage!);
        var start = "<script src=\"_framework/blazor.server.js\" autostart=\"false\"></script>\n    <script>Blazor.start().then(() => {"
            + string.Concat(webView.RootComponents.Select(c => $" Blazor.rootComponents.add(document.querySelector('{c.Selector}'), '{c.Selector}', {{}});"))
            + " });</script>";
        var page = Regex.Replace(File.ReadAllText(hostPagePath), WebViewScript, start);

        app.UseStaticFiles(new StaticFileOptions { FileProvider = new PhysicalFileProvider(Path.GetDirectoryName(hostPagePath)!) });
        app.UseStaticFiles();
        app.MapBlazorHub();
        app.MapFallback(() => Results.Content(page, "text/html"));
        return app;
    }
}
