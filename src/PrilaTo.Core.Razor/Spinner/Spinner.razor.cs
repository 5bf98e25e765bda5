/*
 * Shows an indeterminate MudProgressCircular centred on both axes inside a full-height MudStack,
 * so it sits in the middle of whatever container holds it. A caller's Class is added to
 * mud-height-full rather than replacing it.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace PrilaTo.Core.Razor.Spinner
{
    public class Spinner : ComponentBase
    {
        [Parameter]
        public string? Style { get; set; }

        [Parameter]
        public string? Class { get; set; }

        [Parameter]
        public Color Color { get; set; } = Color.Primary;

        [Parameter]
        public Size Size { get; set; } = Size.Large;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudStack>(0);
            builder.AddComponentParameter(1, "AlignItems", AlignItems.Center);
            builder.AddComponentParameter(2, "Justify", Justify.Center);
            // With Class null, concatenation yields "mud-height-full ", so no null check is
            // needed. With Class "my-4" the stack gets "mud-height-full my-4".
            builder.AddComponentParameter(3, "Class", "mud-height-full " + Class);
            builder.AddComponentParameter(4, "Style", Style);
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<MudProgressCircular>(6);
                content.AddComponentParameter(7, "Color", Color);
                content.AddComponentParameter(8, "Size", Size);
                // Indeterminate makes the circle spin continuously without a progress value, which
                // is why no Value parameter is set.
                content.AddComponentParameter(9, "Indeterminate", true);
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
