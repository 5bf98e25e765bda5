/*
 * Calls the page's sendMessageToWebView function with a message name and optional payload.
 */
using Microsoft.JSInterop;

namespace PrilaTo.Core.Razor.Services;

public partial class JsRuntimeService
{
    public async Task SendMessageToWebViewAsync(string message, object? payload = null)
    {
        await _jsRuntime.InvokeVoidAsync("sendMessageToWebView", message, payload);
    }
}
