/*
 * Renders a static 404 page that appears at once, with no state and no delay. The layout nests a
 * small container with top padding, a stack centered both ways, a padded paper and an inner stack.
 * That inner stack holds a "404" heading and a note that the page was not found, asking the user
 * to check the URL or return to the start page. The tree is built in C# with the same structure
 * and sequence numbers as the 403 page.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace PrilaTo.Core.Razor.Pages._404;

public class NotFound : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are hard-coded and skip some values, such as 20, which Blazor accepts
        // as long as they increase within a builder.
        builder.OpenComponent<MudContainer>(0);
        builder.AddComponentParameter(1, "Class", "mud-height-full pt-16");
        builder.AddComponentParameter(2, "MaxWidth", MaxWidth.Small);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(container =>
        {
            container.OpenComponent<MudStack>(4);
            container.AddComponentParameter(5, "AlignItems", AlignItems.Center);
            container.AddComponentParameter(6, "Justify", Justify.Center);
            container.AddComponentParameter(7, "Class", "mud-height-full");
            container.AddAttribute(8, "ChildContent", (RenderFragment)(outer =>
            {
                outer.OpenComponent<MudPaper>(9);
                outer.AddComponentParameter(10, "Class", "pa-8");
                outer.AddAttribute(11, "ChildContent", (RenderFragment)(paper =>
                {
                    paper.OpenComponent<MudStack>(12);
                    paper.AddComponentParameter(13, "Spacing", 8);
                    paper.AddComponentParameter(14, "AlignItems", AlignItems.Center);
                    paper.AddAttribute(15, "ChildContent", (RenderFragment)(stack =>
                    {
                        stack.OpenComponent<MudText>(16);
                        stack.AddComponentParameter(17, "Typo", Typo.h1);
                        stack.AddAttribute(18, "ChildContent", (RenderFragment)(text => text.AddContent(19, "404")));
                        stack.CloseComponent();
                        stack.OpenComponent<MudText>(21);
                        stack.AddComponentParameter(22, "Typo", Typo.body1);
                        stack.AddComponentParameter(23, "Class", "ch-limit-45");
                        // Added through AddMarkupContent, so the sentence goes in as raw HTML,
                        // while the "404" heading uses AddContent and is encoded.
                        stack.AddAttribute(24, "ChildContent", (RenderFragment)(text => text.AddMarkupContent(25,
                            "Leider haben wir die Seite nicht gefunden. Bitte überprüfe die URL oder kehre zur Startseite zurück.")));
                        stack.CloseComponent();
                    }));
                    paper.CloseComponent();
                }));
                outer.CloseComponent();
            }));
            container.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
