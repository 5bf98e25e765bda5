/*
 * Renders a page title as h5 MudText inside a div with the topbar-title class. The title is
 * followed by optional ChildContent in the same CenterCenter container, with Row set to true.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace PrilaTo.Core.Razor.Topbar.TopbarTitle
{
    public class TopbarTitle : ComponentBase
    {
        [Parameter]
        public string Title { get; set; } = "Willkommen";

        [Parameter]
        public RenderFragment? ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "full topbar-title");

            builder.OpenComponent<CenterCenter.CenterCenter>(2);
            builder.AddComponentParameter(3, "Row", true);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<MudText>(5);
                content.AddComponentParameter(6, "Typo", Typo.h5);
                content.AddAttribute(7, "ChildContent", (RenderFragment)(text => text.AddContent(8, Title)));
                content.CloseComponent();

                // ChildContent is nullable, and AddContent renders nothing for a null fragment, so
                // a title alone works without extra content.
                content.AddContent(9, ChildContent);
            }));
            builder.CloseComponent();

            builder.CloseElement();
        }
    }
}
