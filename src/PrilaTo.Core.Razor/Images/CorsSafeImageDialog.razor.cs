/*
 * Holds parameters for a fullscreen image dialog: the image string, fit mode and elevation, plus
 * the cascaded MudBlazor dialog instance.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace PrilaTo.Core.Razor.Images
{
    public partial class CorsSafeImageDialog
    {
        [CascadingParameter] private IMudDialogInstance MudDialog { get; set; }
        /// <summary>
        /// CorsSafeImage passes its current _src here, so this may be a base64 data URL,
        /// Placeholder or empty.
        /// </summary>
        [Parameter] public string ImageString { get; set; }
        [Parameter] public ObjectFit ObjectFit { get; set; } = ObjectFit.Cover;
        [Parameter] public int Elevation { get; set; }
    }
}
