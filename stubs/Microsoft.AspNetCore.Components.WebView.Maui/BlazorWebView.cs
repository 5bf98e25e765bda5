// Stands in for Microsoft.AspNetCore.Components.WebView.Maui.BlazorWebView and RootComponent
// (.NET MAUI Blazor Hybrid). It keeps the host page and root components for the host that shows
// them (stubs/Host), and brings its own handler, as there is no platform here to create one.
using Microsoft.Maui.Controls;

namespace Microsoft.AspNetCore.Components.WebView.Maui;

public class BlazorWebView : View
{
    public BlazorWebView()
    {
        Handler = new BlazorWebViewHandler();
    }

    /// <summary>Path of the page to load, relative to the app's folder.</summary>
    public string? HostPage { get; set; }

    public IList<RootComponent> RootComponents { get; } = new List<RootComponent>();
}

public class RootComponent
{
    /// <summary>CSS selector of the element the component is rendered into.</summary>
    public string? Selector { get; set; }

    public Type? ComponentType { get; set; }
}
