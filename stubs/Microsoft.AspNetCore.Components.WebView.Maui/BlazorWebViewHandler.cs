// Stands in for Microsoft.AspNetCore.Components.WebView.Maui.BlazorWebViewHandler, whose
// platform view on Windows is a WebView2 control (here the stand-in WebView2).
using Microsoft.Maui.Handlers;
using Microsoft.UI.Xaml.Controls;

namespace Microsoft.AspNetCore.Components.WebView.Maui;

public class BlazorWebViewHandler() : ViewHandler<BlazorWebView, WebView2>(ViewMapper)
{
    protected override WebView2 CreatePlatformView() => new();
}
