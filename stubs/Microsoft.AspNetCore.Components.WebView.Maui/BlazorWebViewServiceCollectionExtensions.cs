// Stands in for AddMauiBlazorWebView of .NET MAUI Blazor Hybrid. Instead of setting up a
// webview it remembers the collection and how many services it held at this call, so the host
// (stubs/Host) can take over the services the app registers after it.
using Microsoft.Extensions.DependencyInjection;

namespace Microsoft.AspNetCore.Components.WebView.Maui;

public static class BlazorWebViewServiceCollectionExtensions
{
    public static IServiceCollection? Services { get; private set; }

    public static int Count { get; private set; }

    public static IServiceCollection AddMauiBlazorWebView(this IServiceCollection services)
    {
        Services = services;
        Count = services.Count;
        return services;
    }
}
