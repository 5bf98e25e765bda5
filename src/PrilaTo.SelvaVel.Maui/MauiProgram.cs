/*
 * Builds the MAUI application by configuring one builder and then calling Build, which returns the
 * finished app. Along the way it plugs in App, registers a bundled font and a Windows-only title
 * bar hook, and adds the Blazor WebView and the app framework. It also enables code-page
 * encodings, creates one shared HTTP handler and registers the scoped services. The title bar hook
 * does not run here; it runs later, once for each native window that is created.
 */
using PrilaTo.Core.Razor.Extensions;
using System.Text;
using Microsoft.AspNetCore.Components.WebView.Maui;
using PrilaTo.SelvaVel.Razor.DataAccess;
using PrilaTo.SelvaVel.Razor.Services;
using Microsoft.EntityFrameworkCore;
using PrilaTo.Core.Razor.Services;
using PrilaTo.Core.Maui.Services;
using MudBlazor.Services;
using Microsoft.UI.Windowing;
using Microsoft.UI;
using Windows.Foundation;
using Windows.Storage;
using Microsoft.Maui.LifecycleEvents;
using Microsoft.Maui.Platform;
using WinRT.Interop;

namespace PrilaTo.SelvaVel.Maui;

public static class MauiProgram
{
    public static Microsoft.Maui.Hosting.MauiApp CreateMauiApp()
    {
        var builder = Microsoft.Maui.Hosting.MauiApp.CreateBuilder();
        builder
            .UseMauiApp<App>()
            .ConfigureFonts(fonts =>
            {
                // Registers the font file so it can be referred to by the alias MsInter instead of
                // its file name.
                fonts.AddFont("Inter_24pt-Bold.ttf", "MsInter");
            })
            .ConfigureLifecycleEvents(events =>
            {
                events.AddWindows(windowsLifecycleBuilder =>
                {
                    // Called for each native window; the chain from HWND to WindowId to AppWindow
                    // is what reaches the WinUI TitleBar object.
                    windowsLifecycleBuilder.OnWindowCreated(window =>
                    {
                        var nativeWindowHandle = WindowNative.GetWindowHandle(window);
                        var win32WindowsId = Win32Interop.GetWindowIdFromWindow(nativeWindowHandle);
                        var winuiAppWindow = AppWindow.GetFromWindowId(win32WindowsId);
                        var titlebar = winuiAppWindow.TitleBar;
                        titlebar.ForegroundColor = Microsoft.Maui.Graphics.Colors.White.ToWindowsColor();
                        // The bar and its caption buttons get the same RGB value, so the buttons
                        // match the bar behind them.
                        titlebar.BackgroundColor = Microsoft.Maui.Graphics.Color.FromRgb(32, 36, 33).ToWindowsColor();
                        titlebar.ButtonBackgroundColor = Microsoft.Maui.Graphics.Color.FromRgb(32, 36, 33).ToWindowsColor();
                        // Lets the window content extend up into the title bar area.
                        titlebar.ExtendsContentIntoTitleBar = true;
                    });
                });
            });

        builder.Services.AddMauiBlazorWebView();

        builder.Services.AddPrilaToApplication(options =>
        {
            // Sets the application name handed to the framework through its options.
            options.ApplicationName = "MinesModules Installer";
        });

        // Registering this provider makes legacy code-page encodings such as Windows-1252
        // available from Encoding.GetEncoding; without it only the built-in Unicode and ASCII
        // encodings resolve.
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

        // One handler is shared by every scoped HttpClient, so connections are pooled across
        // scopes; a client disposed with its scope leaves the handler to the others.
        var handler = new HttpClientHandler
        {
            ServerCertificateCustomValidationCallback = (message, cert, chain, errors) => errors == System.Net.Security.SslPolicyErrors.None
        };

        // Every client built here sends through the handler above, whose certificate callback
        // accepts a server only when SslPolicyErrors is None, so any chain or name error fails the
        // request.
        builder.Services.AddScoped<HttpClient>(sp => new HttpClient(handler, disposeHandler: false));

        // Database contexts come from EasyjobContextFactory, resolved per scope through the
        // standard factory interface.
        builder.Services.AddScoped<IDbContextFactory<EasyjobContext>, EasyjobContextFactory>();

        // Each scoped service gets one instance per DI scope, so services resolved in the same
        // scope share that instance and its state.
        builder.Services.AddScoped<BasePathService>();
        builder.Services.AddScoped<CloudCustomerService>();
        builder.Services.AddScoped<CloudModuleService>();
        builder.Services.AddScoped<CloudService>();
        builder.Services.AddScoped<DownloadService>();
        builder.Services.AddScoped<InstallService>();
        builder.Services.AddScoped<ZipService>();
        builder.Services.AddScoped<SystemCheckService>();
        builder.Services.AddScoped<SetupConfigService>();
        builder.Services.AddScoped<ConnectionSettingsService>();
        builder.Services.AddScoped<WebAppService>();
        builder.Services.AddScoped<LoginService>();
        builder.Services.AddScoped<CryptoService>();
        builder.Services.AddScoped<PropertiesService>();
        builder.Services.AddScoped<DataShareService>();
        builder.Services.AddScoped<ActivationInfoService>();
        builder.Services.AddScoped<ModuleInformationService>();
        builder.Services.AddScoped<ModuleManifestService>();

        builder.Services.AddScoped<MsSnackbarService>();
        builder.Services.AddScoped<IFolderOpenerService, FolderOpenerService>();

        // After Build the service collection is fixed, so every registration must come before this
        // call.
        return builder.Build();
    }
}
