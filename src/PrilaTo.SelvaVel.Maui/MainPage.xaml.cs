/*
 * Hosts the Blazor WebView page and, once the page has loaded, reaches the underlying WebView2
 * control on Windows to turn off browser zoom and browser shortcut keys.
 */
using Microsoft.AspNetCore.Components.WebView.Maui;
using Microsoft.UI.Xaml.Controls;

namespace PrilaTo.SelvaVel.Maui;

public partial class MainPage : ContentPage
{
    public MainPage()
    {
        InitializeComponent();

        Loaded += ContentPage_Loaded;
    }

    private async void ContentPage_Loaded(object? sender, EventArgs e)
    {
        var webView = blazorWebView.Handler.PlatformView as WebView2;

        // CoreWebView2 is null until this await completes, so its Settings can only be changed
        // after it.
        await webView.EnsureCoreWebView2Async();

        webView.CoreWebView2.Settings.IsZoomControlEnabled = false;
        webView.CoreWebView2.Settings.AreBrowserAcceleratorKeysEnabled = false;
    }
}
