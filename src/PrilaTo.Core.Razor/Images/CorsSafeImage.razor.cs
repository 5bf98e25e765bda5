using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using PrilaTo.Core.Razor.Services;
using MudBlazor;

namespace PrilaTo.Core.Razor.Images
{
    public partial class CorsSafeImage : ComponentBase
    {
        private bool _isLoading;

        [Parameter]
        public string Url { get; set; }

        [Parameter]
        public int? IdShortcut { get; set; }

        protected override async Task OnParametersSetAsync()
        {
            // Counts the parameter sets, so an earlier download that ends last is dropped.
            var load = ++_loads;

            // 1) Wenn gar keine URL kommt, sofort Placeholder anzeigen
            if (string.IsNullOrWhiteSpace(Url))
            {
                // Only null or 0 counts as no shortcut here; a negative IdShortcut falls through
                // to step 4, which shows the placeholder.
                if (IdShortcut == null || IdShortcut == 0)
                {
                    _src = Placeholder;
                    return;
                }
            }

            // 2) URL sauber machen
            _url = Url ?? string.Empty;

            // 3) Optionale Id-Shortcut, wenn Url nicht gesetzt ist
            if (string.IsNullOrWhiteSpace(_url) && IdShortcut != null && IdShortcut > 0)
            {
                _url = GetImageUrl(IdShortcut.Value);
            }

            // 4) Falls immer noch nichts da ist → Placeholder
            if (string.IsNullOrWhiteSpace(_url))
            {
                _src = Placeholder;
                return;
            }

            // 5) JETZT ERST laden
            try
            {
                _isLoading = true;
                // Renders the skeleton before the await instead of after loading ends.
                StateHasChanged();

                // Returns once headers arrive; the body is read only after the status check.
                using var resp = await Http.GetAsync(_url, HttpCompletionOption.ResponseHeadersRead);

                // On failure an earlier image is cleared; while _src is empty the markup shows
                // Placeholder.
                if (!resp.IsSuccessStatusCode)
                {
                    if (load == _loads) _src = string.Empty;
                    return;
                }

                // A response without a Content-Type is labelled as JPEG.
                var media = resp.Content.Headers.ContentType?.MediaType ?? "image/jpeg";
                var bytes = await resp.Content.ReadAsByteArrayAsync();
                // Base64 grows the data by a third: 30,000 bytes become 40,000 characters.
                var b64 = Convert.ToBase64String(bytes);
                // The embedded data URI lets the browser draw the image without requesting the
                // address itself.
                if (load == _loads) _src = $"data:{media};base64,{b64}";
            }
            catch
            {
                // auch hier: das frühere Bild geht, einfach weiter zum finally
                if (load == _loads) _src = string.Empty;
                return;
            }
            finally
            {
                // Also runs after the early return and the catch, so the skeleton never stays.
                _isLoading = false;
                StateHasChanged();
            }
        }

        private async void OpenImageFullscreen()
        {
            if (!Lightbox)
                return;
            if (string.IsNullOrEmpty(_url))
                return;

            Vibrator.Click();
            var options = new DialogOptions
            {
                FullWidth = true,
                NoHeader = true,
            };

            // Passes the already loaded data URI, so the dialog needs no second download.
            var parameters = new DialogParameters<CorsSafeImageDialog>
                         {
                              { x => x.ImageString, _src }
                         };
            // The title stays hidden because NoHeader is set.
            await Dialog.ShowAsync<CorsSafeImageDialog>("Artikelbild", parameters, options);
        }

        [Inject] private MsShortCutService MsShortCutService { get; set; }
        [Inject] private IVibratorService Vibrator { get; set; }
        [Inject] private IDialogService Dialog { get; set; }
        [Inject] private HttpClient Http { get; set; }

        [Parameter] public string Placeholder { get; set; } = "";
        [Parameter] public string Class { get; set; } = "";
        [Parameter] public string Style { get; set; } = "";
        [Parameter] public int Width { get; set; } = 40;
        [Parameter] public int Height { get; set; } = 40;
        [Parameter] public int Elevation { get; set; } = 1;
        [Parameter] public ObjectFit ObjectFit { get; set; } = ObjectFit.Cover;
        [Parameter] public bool Lightbox { get; set; } = true;
        private string _src = "";
        private string _url = String.Empty;
        private int _loads;
        private static readonly Dictionary<string, string> Cache = new();

        /// <summary>
        /// Retrieves the image URL for a given shortcut ID.
        /// If the ID is valid and an image URL is found, returns it.
        /// Otherwise, returns an empty string.
        /// </summary>
        /// <param name="idShortCut">The shortcut ID (must be greater than 0).</param>
        /// <returns>The image URL if found; otherwise, an empty string.</returns>
        private string GetImageUrl(int idShortCut)
        {
            // OnParametersSetAsync passes only positive ids; this guards other callers.
            if (idShortCut <= 0)
            {
                return string.Empty;
            }

            string image = MsShortCutService.GetImageUrl(idShortCut);
            // A null result becomes an empty string.
            return string.IsNullOrEmpty(image)
                ? string.Empty
                : image;
        }
    }
}
