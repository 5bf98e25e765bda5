/*
 * Lays out its child items in a vertical MudStack that fills its container's height and scrolls
 * when the items overflow. The outer div carries the selection-list class for styling. Spacing
 * goes straight to MudStack, so the default of 1 gives the smallest nonzero gap between items.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace PrilaTo.Core.Razor.Lists
{
    public class SelectionList : ComponentBase
    {
        /// <summary>
        /// Content of the list
        /// </summary>
        [Parameter]
        public RenderFragment ChildContent { get; set; } = null!;

        /// <summary>
        /// Spacing between items
        /// </summary>
        [Parameter]
        public int Spacing { get; set; } = 1;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "selection-list mud-height-full");

            builder.OpenComponent<MudStack>(2);
            builder.AddComponentParameter(3, "Spacing", Spacing);
            builder.AddComponentParameter(4, "Class", "mud-height-full overflow-auto");
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(content => content.AddContent(6, ChildContent)));
            builder.CloseComponent();

            builder.CloseElement();
        }
    }
}
