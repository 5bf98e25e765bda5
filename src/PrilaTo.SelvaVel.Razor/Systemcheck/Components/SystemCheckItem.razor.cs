/*
 * Renders one system-check step as a MudTimelineItem inside a "systemcheck-item" div: the dot
 * shows TextDot and the body is a MudAlert wrapping ChildContent. TestState sets the timeline
 * color, the alert severity and the alert icon through three parallel lookups. Success, Warning
 * and Error map to the matching MudBlazor values and fixed check, warning and cancel icons. Any
 * other state falls back to Default color, Normal severity and the caller's Icon. While the state
 * is Waiting, the alert shows no icon at all.
 */
using Microsoft.AspNetCore.Components;
using PrilaTo.Core.Razor.Wizard.Enums;
using MudBlazor;

namespace PrilaTo.SelvaVel.Razor.Systemcheck.Components;

/// <summary>
/// SystemCheck Item.
/// </summary>
public class SystemCheckItem : ComponentBase
{
    /// <summary>
    /// Gets or sets the child content.
    /// </summary>
    [Parameter]
    public RenderFragment? ChildContent { get; set; }

    /// <summary>
    /// Gets or sets the test state.
    /// </summary>
    [Parameter]
    public TestState TestState { get; set; }

    /// <summary>
    /// Gets or sets the icon.
    /// </summary>
    [Parameter]
    public string Icon { get; set; } = "material-symbols-outlined/timer";

    /// <summary>
    /// Gets or sets the dot text.
    /// </summary>
    [Parameter]
    public string TextDot { get; set; } = string.Empty;
    
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // Each frame has a fixed sequence number, from 0 to 18, that the renderer uses to match
        // frames between renders, so new frames need their own unique, constant numbers.
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "systemcheck-item");
        __builder.AddAttribute(2, "b-f1narjgodh");
        __builder.OpenComponent<MudBlazor.MudTimelineItem>(3);
        __builder.AddComponentParameter(4, "Color", GetColor());
        __builder.AddComponentParameter(5, "Variant", MudBlazor.Variant.Outlined);
        __builder.AddComponentParameter(6, "Size", MudBlazor.Size.Large);
        __builder.AddAttribute(7, "ItemContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) =>
        {
            __builder2.OpenComponent<MudBlazor.MudAlert>(8);
            __builder2.AddComponentParameter(9, "Severity", GetSeverity());
            __builder2.AddComponentParameter(10, "Icon", GetIcon());
            // Icon is hidden only for Waiting. The caller's Icon, which GetIcon returns as the
            // fallback, therefore shows only for a state that is neither Waiting nor one of the
            // three result states.
            __builder2.AddComponentParameter(11, "NoIcon", TestState == TestState.Waiting);
            __builder2.AddComponentParameter(12, "Variant", MudBlazor.Variant.Text);
            __builder2.AddAttribute(13, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder3) =>
            {
                __builder3.AddContent(14, ChildContent);
            }));
            __builder2.CloseComponent();
        }));
        __builder.AddAttribute(15, "ItemDot", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) =>
        {
            __builder2.OpenComponent<MudBlazor.MudText>(16);
            __builder2.AddAttribute(17, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder3) =>
            {
                __builder3.AddContent(18, TextDot);
            }));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
        __builder.CloseElement();
    }

    /// <summary>
    /// Colors the timeline dot and its outline. An unmatched state, Waiting included, gives
    /// Color.Default.
    /// </summary>
    private Color GetColor()
    {
        if (TestState == TestState.Success)
        {
            return Color.Success;
        }

        if (TestState == TestState.Warning)
        {
            return Color.Warning;
        }

        if (TestState == TestState.Error)
        {
            return Color.Error;
        }

        return Color.Default;
    }

    /// <summary>
    /// Fixed icons for the three result states replace the caller's Icon. For example, an item
    /// created with the computer icon shows the check icon once its state becomes Success.
    /// </summary>
    private string GetIcon()
    {
        if (TestState == TestState.Success)
        {
            return "material-symbols-outlined/check";
        }

        if (TestState == TestState.Warning)
        {
            return "material-symbols-outlined/warning";
        }

        if (TestState == TestState.Error)
        {
            return "material-symbols-outlined/cancel";
        }

        return Icon;
    }

    /// <summary>
    /// Keeps the alert's look in step with GetColor. Normal severity pairs with Default color for
    /// the fallback case.
    /// </summary>
    private Severity GetSeverity()
    {
        if (TestState == TestState.Success)
        {
            return Severity.Success;
        }

        if (TestState == TestState.Warning)
        {
            return Severity.Warning;
        }

        if (TestState == TestState.Error)
        {
            return Severity.Error;
        }

        return Severity.Normal;
    }
}
