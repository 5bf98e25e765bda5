/*
 * Renders a two-column logs panel. The left column holds a heading, a short caption and a filled
 * button linking to /logs, and the right column holds a fixed-height table of log rows. Below the
 * md breakpoint both columns take the full width and stack; from md up they split 4 and 8 of the
 * 12 grid columns. The component has no parameters, services or state, so it renders the same tree
 * every time.
 */
using Microsoft.AspNetCore.Components;

namespace PrilaTo.SelvaVel.Razor.Pages.Diagnose.Components;

public class LogsDisplay : ComponentBase
{
    /// <summary>
    /// The outer div with class logs-display is opened first and closed last, after the grid's
    /// CloseComponent. Swapping those two closes would mismatch the frames.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "logs-display");
        __builder.OpenComponent<MudBlazor.MudGrid>(2);
        __builder.AddComponentParameter(3, "Spacing", 4);
        __builder.AddAttribute(4, "ChildContent", (RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) => {
            __builder2.OpenComponent<MudBlazor.MudItem>(5);
            __builder2.AddComponentParameter(6, "xs", 12);
            // md 4 of 12 gives this column a third of the width from md up; with the other item's
            // md 8, the two fill exactly one row.
            __builder2.AddComponentParameter(7, "md", 4);
            __builder2.AddAttribute(8, "ChildContent", (RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder3) => {
                __builder3.OpenComponent<MudBlazor.MudStack>(9);
                __builder3.AddComponentParameter(10, "Spacing", 4);
                // Start alignment on the stack's cross axis keeps children at their natural width,
                // so the button does not stretch across the column.
                __builder3.AddComponentParameter(11, "AlignItems", MudBlazor.AlignItems.Start);
                __builder3.AddAttribute(12, "ChildContent", (RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) => {
                    // Wrapping heading and caption in one div makes them a single stack child, so
                    // the stack's spacing of 4 falls between this group and the button, not
                    // between the heading and the caption.
                    __builder4.OpenElement(13, "div");
                    __builder4.OpenComponent<MudBlazor.MudText>(14);
                    __builder4.AddComponentParameter(15, "Typo", MudBlazor.Typo.h4);
                    __builder4.AddAttribute(16, "ChildContent", (RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder5) => {
                        __builder5.AddContent(17, "Logs");
                    }
                    ));
                    __builder4.CloseComponent();
                    __builder4.AddMarkupContent(18, "\r\n                    ");
                    __builder4.OpenComponent<MudBlazor.MudText>(19);
                    __builder4.AddComponentParameter(20, "Typo", MudBlazor.Typo.body1);
                    __builder4.AddAttribute(21, "ChildContent", (RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder5) => {
                        __builder5.AddContent(22, "Ereignisse und Fehlermeldungen");
                    }
                    ));
                    __builder4.CloseComponent();
                    __builder4.CloseElement();
                    __builder4.AddMarkupContent(23, "\r\n                ");
                    __builder4.OpenComponent<MudBlazor.MudButton>(24);
                    // Setting Href makes the button navigate to /logs as a link instead of raising
                    // a click callback.
                    __builder4.AddComponentParameter(25, "Href", "/logs");
                    __builder4.AddComponentParameter(26, "Variant", MudBlazor.Variant.Filled);
                    __builder4.AddComponentParameter(27, "Color", MudBlazor.Color.Primary);
                    __builder4.AddAttribute(28, "ChildContent", (RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder5) => {
                        __builder5.AddContent(29, "Logs anzeigen");
                    }
                    ));
                    __builder4.CloseComponent();
                }
                ));
                __builder3.CloseComponent();
            }
            ));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(30, "\r\n        ");
            __builder2.OpenComponent<MudBlazor.MudItem>(31);
            __builder2.AddComponentParameter(32, "xs", 12);
            __builder2.AddComponentParameter(33, "md", 8);
            __builder2.AddAttribute(34, "ChildContent", (RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder3) => {
                __builder3.OpenComponent<MudBlazor.MudSimpleTable>(35);
                __builder3.AddComponentParameter(36, "Elevation", 0);
                // A fixed header combined with the 300px height keeps the column titles visible
                // while the rows scroll, once the rows are taller than that height.
                __builder3.AddComponentParameter(37, "FixedHeader", true);
                __builder3.AddComponentParameter(38, "Style", "height:300px;");
                __builder3.AddAttribute(39, "ChildContent", (RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) => {
                    // Markup content is inserted as raw HTML without escaping, unlike AddContent,
                    // and the diff treats each block as one unit.
                    __builder4.AddMarkupContent(40, "<thead><tr><th><strong>Zeitpunkt</strong></th>\r\n                        <th><strong>Modul</strong></th>\r\n                        <th><strong>Typ</strong></th>\r\n                        <th><strong>Nachricht</strong></th></tr></thead>\r\n                ");
                    // The body is a single literal markup frame with five rows, so no per-row
                    // diffing or data binding takes place.
                    __builder4.AddMarkupContent(41, "<tbody><tr><td>12.12.2021 12:00</td>\r\n                        <td>Easyjob</td>\r\n                        <td>Information</td>\r\n                        <td>Easyjob wurde gestartet</td></tr>\r\n                    <tr><td>12.12.2021 12:00</td>\r\n                        <td>Easyjob</td>\r\n                        <td>Information</td>\r\n                        <td>Easyjob wurde gestartet</td></tr>\r\n                    <tr><td>12.12.2021 12:00</td>\r\n                        <td>Easyjob</td>\r\n                        <td>Information</td>\r\n                        <td>Easyjob wurde gestartet</td></tr>\r\n                    <tr><td>12.12.2021 12:00</td>\r\n                        <td>Easyjob</td>\r\n                        <td>Information</td>\r\n                        <td>Easyjob wurde gestartet</td></tr>\r\n                    <tr><td>12.12.2021 12:00</td>\r\n                        <td>Easyjob</td>\r\n                        <td>Information</td>\r\n                        <td>Easyjob wurde gestartet. </td></tr></tbody>");
                }
                ));
                __builder3.CloseComponent();
            }
            ));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
        __builder.CloseElement();
    }
}
