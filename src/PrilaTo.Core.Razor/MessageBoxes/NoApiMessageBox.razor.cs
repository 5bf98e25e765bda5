/*
 * Builds a MudBlazor message box in C# rather than Razor markup. The title row holds a
 * broken-heart icon and a heading saying the connection failed. The message says the settings
 * could not be fetched from the server, and a single filled primary button offers a retry. The
 * rendered box's component reference is captured into a field.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace PrilaTo.Core.Razor.MessageBoxes;

public class NoApiMessageBox : ComponentBase
{
    /// <summary>
    /// Assigned by the reference capture during rendering, so it stays null until the first render
    /// has run.
    /// </summary>
    private MudMessageBox _mudMessageBox;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed constants so Blazor's diff can match frames between renders.
        // Nested fragments continue the same numbering, and the gaps are allowed because the
        // numbers only need to increase.
        builder.OpenComponent<MudMessageBox>(0);
        builder.AddAttribute(1, "TitleContent", (RenderFragment)(title =>
        {
            title.OpenComponent<MudStack>(2);
            title.AddComponentParameter(3, "Row", true);
            title.AddComponentParameter(4, "AlignItems", AlignItems.Center);
            title.AddAttribute(5, "ChildContent", (RenderFragment)(row =>
            {
                row.OpenComponent<MudIcon>(6);
                row.AddComponentParameter(7, "Icon", "material-symbols-outlined/heart_broken");
                row.CloseComponent();
                row.OpenComponent<MudText>(9);
                row.AddComponentParameter(10, "Typo", Typo.h5);
                row.AddAttribute(11, "ChildContent", (RenderFragment)(text => text.AddContent(12, "Verbindung fehlgeschlagen")));
                row.CloseComponent();
            }));
            title.CloseComponent();
        }));
        builder.AddAttribute(13, "MessageContent", (RenderFragment)(message =>
            message.AddMarkupContent(14, "Die Einstellungen konnten nicht vom Server abgerufen werden.")));
        builder.AddAttribute(15, "YesButton", (RenderFragment)(yes =>
        {
            yes.OpenComponent<MudButton>(16);
            yes.AddComponentParameter(17, "Variant", Variant.Filled);
            yes.AddComponentParameter(18, "Color", Color.Primary);
            yes.AddAttribute(19, "ChildContent", (RenderFragment)(text => text.AddContent(20, "Erneut versuchen")));
            yes.CloseComponent();
        }));
        // Placed after all attributes, because Blazor accepts attributes only directly after the
        // open frame or other attributes.
        builder.AddComponentReferenceCapture(21, value => _mudMessageBox = (MudMessageBox)value);
        builder.CloseComponent();
    }
}
