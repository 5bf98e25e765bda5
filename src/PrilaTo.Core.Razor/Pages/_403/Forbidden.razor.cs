/*
 * A 403 page that shows nothing for its first two seconds and then renders a centered card. The
 * card holds a "403" heading and a note that the page is not meant for the user and to contact the
 * administrator. The showContent flag gates rendering: OnInitializedAsync waits, sets the flag and
 * asks for a re-render.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace PrilaTo.Core.Razor.Pages._403;

public class Forbidden : ComponentBase
{
    /// <summary>
    /// While false, BuildRenderTree emits no frames at all, so the page is blank.
    /// </summary>
    private bool showContent = false;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (!showContent)
        {
            // Leaving early produces an empty tree, and the later render simply adds the whole
            // block.
            return;
        }

        // The layout is a small container, a stack centered both ways, a padded paper and an inner
        // stack with spacing 8 holding the two texts.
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
                        stack.AddAttribute(18, "ChildContent", (RenderFragment)(text => text.AddContent(19, "403")));
                        stack.CloseComponent();
                        stack.OpenComponent<MudText>(21);
                        stack.AddComponentParameter(22, "Typo", Typo.body1);
                        stack.AddComponentParameter(23, "Class", "ch-limit-45");
                        // Inserted as raw markup, not encoded text, unlike the "403" heading.
                        stack.AddAttribute(24, "ChildContent", (RenderFragment)(text => text.AddMarkupContent(25,
                            "Diese Seite ist nicht für Sie bestimmt. Bitte wenden Sie sich an den Administrator, wenn Sie der Meinung sind, dass dies ein Fehler ist.")));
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

    protected override async Task OnInitializedAsync()
    {
        // The first render happens during this await, so the blank state is what appears for the
        // two seconds.
        await Task.Delay(2000); // Wait 2 seconds
        showContent = true;
        StateHasChanged(); // Trigger re-render
    }
}
