/*
 * Blazor component that asks the API for web service host details at start-up. From them it builds
 * an APK download address out of Folder and Filename, plus a barcode address that adds the host,
 * port, SSL flag and a timestamp as a query. On any failure it shows a snackbar error and leaves
 * both addresses null, so OpenBrowser does nothing.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using PrilaTo.Core.Dto.Responses;
using PrilaTo.Core.Razor.Animations;
using PrilaTo.Core.Razor.Services;
using System;

namespace PrilaTo.Core.Razor.Apk
{
    public partial class ApkDownloader : ComponentBase
    {
        private WebApiInformation? _webApiInformation = null;
        /// <summary>
        /// Set only after a successful start-up, together with _apk, so a non-empty value means
        /// both addresses exist.
        /// </summary>
        private string _barcode = null;
        private string _apk = null;
        private AnimatedIconConfig _scanIcon;

        [Inject] private ApiService ApiService { get; set; }
        [Inject] private ThemeService ThemeService { get; set; }
        [Inject] private MsSnackbarService MsSnackbarService { get; set; }
        [Inject] private JsRuntimeService JsRuntimeService { get; set; }
        [Inject] private MsPropertyService MsPropertyService { get; set; }
        [Inject] private ApplicationService ApplicationService { get; set; }

        [Parameter]
        public string? Filename { get; set; } = string.Empty;
        [Parameter, EditorRequired]
        public string Folder { get; set; }


        bool _manualMode;

        protected override async Task OnInitializedAsync()
        {
            _scanIcon = new AnimatedIconConfig
            {
                Source = "wired-outline-1686-scan-qr-code-hover-pinch",
                PrimaryColor = ThemeService.CurrentPalette.Dark.Value,
                SecondaryColor = ThemeService.CurrentPalette.Primary.Value,
                Trigger = AnimationTrigger.Loop,
                LoopDelay = 2000,
                Size = "222px",
                Stroke = StrokeThickness.Light
            };
            // A failed request or an address the host makes unusable is shown, like missing data.
            try
            {
                var info = await ApiService.GetAsync<WebApiInformation>("api.ms/core/webservice", false);

                if (info == null)
                {
                    MsSnackbarService.AddError("Fehler beim Abrufen der Webservice-Informationen.");
                    return;
                }
                // Port 0 counts as missing, since no usable address can be built from it.
                if (info.Host == null || info.Port == 0)
                {
                    MsSnackbarService.AddError("Fehler beim Abrufen der Webservice-Informationen.");
                    return;
                }

                _webApiInformation = info;

                var schema = info.UseSSL ? "https" : "http";
                var host = info.Host ?? "localhost";
                var baseUri = new Uri($"{schema}://{host}:{info.Port}/");

                var url = new Uri(baseUri, $"{Folder.Trim().ToLower()}/{Filename.Trim().ToLower()}");
                _apk = url.ToString();

                // The relative "?..." keeps the APK path and only sets the query, and the bool
                // prints as True or False; the timestamp makes each load's barcode text differ.
                var uri = new Uri(url, $"?host={host}&port={_webApiInformation.Port}&usessl={_webApiInformation.UseSSL}&timestamp={System.Diagnostics.Stopwatch.GetTimestamp()}");
                _barcode = uri.ToString();

                StateHasChanged();
            }
            catch (Exception)
            {
                MsSnackbarService.AddError("Fehler beim Abrufen der Webservice-Informationen.");
            }
        }

        private async void OpenBrowser()
        {
            if (string.IsNullOrEmpty(_barcode))
            {
                return;
            }

            // Only the APK address goes to the web view, not the barcode address with its query.
            await JsRuntimeService.SendMessageToWebViewAsync("openUri", _apk);
        }
    }
}
