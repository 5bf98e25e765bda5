/*
 * Demo Blazor component: it sets up the WebView2 service, sends a plain message and one with a
 * payload, and shows each received message's type and payload as an info snackbar.
 */
using Microsoft.AspNetCore.Components;
using PrilaTo.Core.Razor.Services;

namespace PrilaTo.Core.Razor.WebView
{
    public partial class WebViewExample : ComponentBase
    {
        [Inject] private MsSnackbarService MsSnackbarService { get; set; }
        [Inject] private WebView2CommunicationService WebView2Service { get; set; }

        private List<string> receivedMessages = new List<string>();

        protected override async Task OnInitializedAsync()
        {
            await WebView2Service.InitializeAsync();
            // The handler is assigned and not added with +=, so it replaces any handler already on
            // the service. It is set only after initialization has finished.
            WebView2Service.OnMessageReceived = OnMessageReceived;
        }

        private async Task SendMessageWithoutPayload()
        {
            await WebView2Service.SendMessageAsync("Message to WebView");
        }
        
        private async Task SendMessageWithPayload()
        {
            var data = new
            {
                Name = "Hans Wurst",
                Age = 30
            };
            // The anonymous object is sent under the type "userInfo".
            await WebView2Service.SendMessageWithPayloadAsync("userInfo", data);
        }

        private void OnMessageReceived(WebView2MessageEventArgs e)
        {
            // Hier können Sie basierend auf e.Type entscheiden, wie die Nachricht weiterverarbeitet wird.
            MsSnackbarService.AddInfo($"Received message from WebView2: {e.Type}, {e.Payload}");
            // Asks Blazor to re-render, because this runs through the service's callback and not
            // through a component event.
            StateHasChanged();
        }
    }
}
