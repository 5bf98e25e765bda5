/*
 * Wraps child content in a MudStack that fills its container and, by default, centres items on
 * both axes. Alignment, justification, spacing, direction, inline style and extra classes all come
 * straight from the parameters.
 */
namespace PrilaTo.Core.Razor.CenterCenter;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

public class CenterCenter : ComponentBase
{
    [Parameter]
    public RenderFragment? ChildContent { get; set; }

    [Parameter]
    public int Spacing { get; set; } = 2;

    [Parameter]
    public MudBlazor.AlignItems AlignItems { get; set; } = MudBlazor.AlignItems.Center;

    [Parameter]
    public MudBlazor.Justify Justify { get; set; } = MudBlazor.Justify.Center;

    /// <summary>
    /// False keeps the default vertical stack; true lays the children out in a row.
    /// </summary>
    [Parameter]
    public bool Row { get; set; } = false;

    [Parameter]
    public string? Class { get; set; }

    /// <summary>
    /// The full-size classes always come first and the caller's Class follows. A null Class leaves
    /// a trailing space, giving "mud-height-full mud-width-full ".
    /// </summary>
    public string Classes => $"mud-height-full mud-width-full {Class}";

    [Parameter]
    public string? Style { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudStack>(0);
        builder.AddComponentParameter(1, "AlignItems", AlignItems);
        builder.AddComponentParameter(2, "Justify", Justify);
        builder.AddComponentParameter(3, "Class", Classes);
        builder.AddComponentParameter(4, "Spacing", Spacing);
        builder.AddComponentParameter(5, "Row", Row);
        builder.AddComponentParameter(6, "Style", Style);
        builder.AddAttribute(7, "ChildContent", new RenderFragment(contentBuilder =>
        {
            contentBuilder.AddContent(8, ChildContent);
        }));
        builder.CloseComponent();
    }
}
