/*
 * Renders a labelled on/off switch as a row holding a start caption, a MudSwitch and an end
 * caption, with most of the switch's look passed through from parameters. Changes from the switch
 * arrive in ValueChanged. When ReadOnly is set, that method drops them. Otherwise it stores the
 * value and forwards it through OnValueChanged. By default the switch is coloured success when on
 * and error when off.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace PrilaTo.Core.Razor.Buttons;

public class FatFingerSwitch : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "fat-finger-switch");
        builder.OpenComponent<MudStack>(2);
        builder.AddComponentParameter(3, "Row", true);
        builder.AddComponentParameter(4, "AlignItems", AlignItems.Center);
        builder.AddAttribute(5, "ChildContent", (RenderFragment)(stack =>
        {
            stack.OpenComponent<MudText>(6);
            stack.AddComponentParameter(7, "Typo", Typo);
            stack.AddAttribute(8, "ChildContent", (RenderFragment)(text => text.AddContent(9, LabelStart)));
            stack.CloseComponent();

            // ReadOnly is not handed to the switch, so read-only behaviour comes only from
            // ValueChanged ignoring changes.
            stack.OpenComponent<MudSwitch<bool>>(10);
            stack.AddComponentParameter(11, "Color", Color);
            stack.AddComponentParameter(12, "UncheckedColor", UncheckedColor);
            stack.AddComponentParameter(13, "Disabled", Disabled);
            stack.AddComponentParameter(14, "Class", Class);
            stack.AddComponentParameter(15, "ThumbIcon", ThumbIcon);
            stack.AddComponentParameter(16, "LabelPlacement", LabelPlacement);
            stack.AddComponentParameter(17, "Style", Style);
            stack.AddComponentParameter(18, "Value", Value);
            // Created with this as receiver, so Blazor re-renders this component after each
            // change, whether or not ValueChanged kept it.
            stack.AddComponentParameter(19, "ValueChanged", EventCallback.Factory.Create<bool>(this, ValueChanged));
            stack.CloseComponent();

            stack.OpenComponent<MudText>(20);
            stack.AddComponentParameter(21, "Typo", Typo);
            // ml-n7 is a MudBlazor negative left margin that pulls the end caption back towards
            // the switch.
            stack.AddComponentParameter(22, "Class", "ml-n7");
            stack.AddAttribute(23, "ChildContent", (RenderFragment)(text => text.AddContent(24, LabelEnd)));
            stack.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();
    }

    [Parameter]
    public bool Disabled { get; set; }
    [Parameter]
    public bool ReadOnly { get; set; }
    [Parameter]
    public bool Value { get; set; }
    [Parameter]
    public EventCallback<bool> OnValueChanged { get; set; }
    private async Task ValueChanged(bool value)
    {
        // When ReadOnly is set, a toggle is discarded: Value keeps its old state and
        // OnValueChanged is never raised.
        if(ReadOnly)
        {
            return;
        }

        // Stored locally before notifying, so the switch keeps the new state even when the parent
        // does not bind Value back.
        this.Value = value;
        await OnValueChanged.InvokeAsync(value);
    }
    [Parameter]
    public Color Color { get; set; } = Color.Success;
    [Parameter]
    public Color UncheckedColor { get; set; } = Color.Error;
    /// <summary>
    /// With the empty defaults, the captions still render as blank MudText elements rather than
    /// being left out.
    /// </summary>
    [Parameter]
    public string LabelStart { get; set; } = string.Empty;
    [Parameter]
    public string LabelEnd { get; set; } = string.Empty;
    [Parameter]
    public Typo Typo { get; set; } = Typo.body1;
    [Parameter]
    public string Class { get; set; } = string.Empty;
    [Parameter]
    public string ThumbIcon { get; set; } = string.Empty;
    [Parameter]
    public string Style { get; set; } = string.Empty;
    [Parameter]
    public Placement LabelPlacement { get; set; } = Placement.Right;

}
