using System.Text.Json;
using Microsoft.JSInterop;
using PrilaTo.Core.Razor.WebView;

namespace PrilaTo.Core.Razor.Services
{
    /// <summary>
    /// Talks to the desktop host over the webview's message channel: messages go out through the
    /// page's sendMessageToWebView function, and the page hands messages from the host to
    /// ReceiveMessage.
    /// </summary>
    public class WebView2CommunicationService
    {
        private readonly IJSRuntime _jsRuntime;
        private DotNetObjectReference<WebView2CommunicationService>? _reference;

        public WebView2CommunicationService(IJSRuntime jsRuntime)
        {
            _jsRuntime = jsRuntime;
        }

        public Action<WebView2MessageEventArgs>? OnMessageReceived { get; set; }

        public async Task InitializeAsync()
        {
            _reference ??= DotNetObjectReference.Create(this);
            await _jsRuntime.InvokeVoidAsync("registerWebViewMessageHandler", _reference);
        }

        public Task SendMessageAsync(string type) => SendMessageWithPayloadAsync(type, null);

        public async Task SendMessageWithPayloadAsync(string type, object? payload)
        {
            await _jsRuntime.InvokeVoidAsync("sendMessageToWebView", type, payload);
        }

        [JSInvokable]
        public void ReceiveMessage(string type, JsonElement payload)
        {
            OnMessageReceived?.Invoke(new WebView2MessageEventArgs(type, payload));
        }
    }
}
