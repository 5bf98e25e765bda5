/*
 * Renders the page at /diagnose inside a large container with vertical padding. The first grid
 * item holds a heading and a subtitle, and two full-width paper panels follow; only the second
 * panel has content, the LogsDisplay component. The page has no injected services, parameters or
 * state, so its output is fixed apart from what LogsDisplay renders.
 */
using Microsoft.AspNetCore.Components;

namespace PrilaTo.SelvaVel.Razor.Pages.Diagnose;

/// <summary>
/// The route attribute registers this component as the page for /diagnose.
/// </summary>
[Route("/diagnose")]
public class Diagnose : ComponentBase
{
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<MudBlazor.MudContainer>(0);
        __builder.AddComponentParameter(1, "MaxWidth", MudBlazor.MaxWidth.Large);
        // py-12 adds vertical padding above and below the whole grid.
        __builder.AddComponentParameter(2, "Class", "py-12 align-content-center");
        __builder.AddAttribute(3, "ChildContent", (RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) => {
            __builder2.OpenComponent<MudBlazor.MudGrid>(4);
            // Spacing 8 sets the gap between grid items, which are the heading block and the two
            // panels.
            __builder2.AddComponentParameter(5, "Spacing", 8);
            __builder2.AddAttribute(6, "ChildContent", (RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder3) => {
                __builder3.OpenComponent<MudBlazor.MudItem>(7);
                __builder3.AddComponentParameter(8, "xs", 12);
                // xs 12 with md 8 makes the heading block full width on small screens and two
                // thirds of the width from md up. The next item has xs 12, so it starts a new row
                // rather than filling the remaining four columns.
                __builder3.AddComponentParameter(9, "md", 8);
                __builder3.AddAttribute(10, "ChildContent", (RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) => {
                    __builder4.OpenElement(11, "div");
                    __builder4.OpenComponent<MudBlazor.MudText>(12);
                    __builder4.AddComponentParameter(13, "Typo", MudBlazor.Typo.h1);
                    __builder4.AddComponentParameter(14, "Class", "glow");
                    __builder4.AddAttribute(15, "ChildContent", (RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder5) => {
                        __builder5.AddContent(16, "Diagnose");
                    }
                    ));
                    __builder4.CloseComponent();
                    __builder4.AddMarkupContent(17, "\r\n                ");
                    __builder4.OpenComponent<MudBlazor.MudText>(18);
                    __builder4.AddComponentParameter(19, "Typo", MudBlazor.Typo.body1);
                    __builder4.AddAttribute(20, "ChildContent", (RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder5) => {
                        // The subtitle goes in as raw markup, so any angle bracket in it would be
                        // parsed as HTML rather than shown as text.
                        __builder5.AddMarkupContent(21, "Finde heraus, wo es Probleme geben könnte");
                    }
                    ));
                    __builder4.CloseComponent();
                    __builder4.CloseElement();
                }
                ));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(22, "\r\n\r\n        ");
                __builder3.OpenComponent<MudBlazor.MudItem>(23);
                __builder3.AddComponentParameter(24, "xs", 12);
                __builder3.AddAttribute(25, "ChildContent", (RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) => {
                    __builder4.OpenComponent<MudBlazor.MudPaper>(26);
                    __builder4.AddComponentParameter(27, "Class", "pa-8");
                    __builder4.AddComponentParameter(28, "Elevation", 2);
                    __builder4.CloseComponent();
                }
                ));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(29, "\r\n\r\n        ");
                __builder3.OpenComponent<MudBlazor.MudItem>(30);
                __builder3.AddComponentParameter(31, "xs", 12);
                __builder3.AddAttribute(32, "ChildContent", (RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) => {
                    __builder4.OpenComponent<MudBlazor.MudPaper>(33);
                    __builder4.AddComponentParameter(34, "Class", "pa-8");
                    __builder4.AddComponentParameter(35, "Elevation", 2);
                    __builder4.AddAttribute(36, "ChildContent", (RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder5) => {
                        // LogsDisplay declares no parameters, so the component is opened and
                        // closed with nothing set between.
                        __builder5.OpenComponent<PrilaTo.SelvaVel.Razor.Pages.Diagnose.Components.LogsDisplay>(37);
                        __builder5.CloseComponent();
                    }
                    ));
                    __builder4.CloseComponent();
                }
                ));
                __builder3.CloseComponent();
            }
            ));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
    }
}
