// Stands in for the WinUI WebView2 control (Microsoft.UI.Xaml.Controls.WebView2) and its
// CoreWebView2 with settings (Microsoft.Web.WebView2.Core); here they only keep the settings.
namespace Microsoft.UI.Xaml.Controls
{
    public class WebView2
    {
        public Microsoft.Web.WebView2.Core.CoreWebView2? CoreWebView2 { get; private set; }

        public Task EnsureCoreWebView2Async()
        {
            CoreWebView2 ??= new Microsoft.Web.WebView2.Core.CoreWebView2();
            return Task.CompletedTask;
        }
    }
}

namespace Microsoft.Web.WebView2.Core
{
    public class CoreWebView2
    {
        public CoreWebView2Settings Settings { get; } = new();
    }

    public class CoreWebView2Settings
    {
        public bool IsZoomControlEnabled { get; set; } = true;

        public bool AreBrowserAcceleratorKeysEnabled { get; set; } = true;
    }
}
