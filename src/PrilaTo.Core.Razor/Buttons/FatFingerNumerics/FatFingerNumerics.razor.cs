/*
 * Renders a numeric stepper: a button that lowers Quantity, a masked text field that shows it with
 * an optional caption, and a button that raises it. The parent drives the value through Quantity
 * and QuantityChanged. BuildRenderTree sets up the outer wrappers and hands the three-cell grid to
 * BuildNumericGrid. Button presses go through QuantityMinus or QuantityPlus, which change the
 * local Quantity, report the new value to the parent and re-render, while typed edits go straight
 * to the parent's callback. Disabled is applied to all three controls together.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using PrilaTo.Core.Razor.Services;
using MudBlazor;

namespace PrilaTo.Core.Razor.Buttons.FatFingerNumerics;

public class FatFingerNumerics : ComponentBase
{
    /// <summary>
    /// SVG markup passed to MudFab as StartIcon on the button wired to QuantityMinus.
    /// </summary>
    private const string MinusIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M7 11v2h10v-2H7zm5-9C6.48 2 2 6.48 2 12s4.48 10 10 10 10-4.48 10-10S17.52 2 12 2zm0 18c-4.41 0-8-3.59-8-8s3.59-8 8-8 8 3.59 8 8-3.59 8-8 8z\"/>";
    /// <summary>
    /// Used as StartIcon on the button wired to QuantityPlus.
    /// </summary>
    private const string PlusIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M13 7h-2v4H7v2h4v4h2v-4h4v-2h-4V7zm-1-5C6.48 2 2 6.48 2 12s4.48 10 10 10 10-4.48 10-10S17.52 2 12 2zm0 18c-4.41 0-8-3.59-8-8s3.59-8 8-8 8 3.59 8 8-3.59 8-8 8z\"/>";

    [Inject]
    private IVibratorService Vibrator { get; set; }
    [Parameter]
    public int Quantity { get; set; }
    [Parameter]
    public string Label { get; set; }
    [Parameter]
    public EventCallback<int> QuantityChanged { get; set; }
    [Parameter]
    public bool Disabled { get; set; }
    /// <summary>
    /// Filled by the reference capture while rendering, so it stays null until the text field has
    /// rendered once.
    /// </summary>
    private MudTextField<int> _textField;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "fat-finger-numerics");
        builder.OpenComponent<CenterCenter.CenterCenter>(2);
        builder.AddComponentParameter(3, "Row", true);
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(outer =>
        {
            outer.OpenComponent<CenterCenter.CenterCenter>(5);
            // The method group becomes a RenderFragment with its own builder, which is why
            // BuildNumericGrid can restart its sequence numbers at 0.
            outer.AddAttribute(6, "ChildContent", (RenderFragment)BuildNumericGrid);
            outer.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void BuildNumericGrid(RenderTreeBuilder grid)
    {
        grid.OpenElement(0, "div");
        grid.AddAttribute(1, "class", "numeric-grid");

        grid.OpenElement(2, "div");
        grid.AddAttribute(3, "class", "numeric-grid-plus");
        grid.OpenComponent<MudFab>(4);
        grid.AddComponentParameter(5, "Color", Color.Primary);
        grid.AddComponentParameter(6, "StartIcon", MinusIcon);
        grid.AddComponentParameter(7, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, QuantityMinus));
        grid.AddComponentParameter(8, "Disabled", Disabled);
        grid.CloseComponent();
        grid.CloseElement();

        grid.OpenElement(9, "div");
        grid.AddAttribute(10, "class", "numeric-grid-quantity");
        grid.OpenComponent<CenterCenter.CenterCenter>(11);
        grid.AddComponentParameter(12, "Spacing", 0);
        grid.AddAttribute(13, "ChildContent", (RenderFragment)(quantity =>
        {
            quantity.OpenComponent<MudTextField<int>>(14);
            // In MudBlazor's PatternMask each 0 accepts one digit, so typed input is limited to
            // three digits, 0 to 999.
            quantity.AddComponentParameter(15, "Mask", new PatternMask("000"));
            quantity.AddComponentParameter(16, "Value", Quantity);
            // Wraps the parent's callback directly, so typed values reach the parent without
            // changing the local Quantity, and the buttons work from whatever Quantity the parent
            // last supplied.
            quantity.AddComponentParameter(17, "ValueChanged", EventCallback.Factory.Create(this, QuantityChanged));
            quantity.AddComponentParameter(18, "Variant", Variant.Outlined);
            quantity.AddComponentParameter(19, "Style", "background-color:#fff;");
            quantity.AddComponentParameter(20, "Underline", false);
            // Immediate makes the field raise ValueChanged as the user types rather than only when
            // it loses focus.
            quantity.AddComponentParameter(21, "Immediate", true);
            quantity.AddComponentParameter(22, "Disabled", Disabled);
            quantity.AddComponentReferenceCapture(23, reference => _textField = (MudTextField<int>)reference);
            quantity.CloseComponent();

            // The caption is emitted only for a non-empty Label, and its fixed sequence numbers
            // let the diff add or drop it without disturbing the text field.
            if (!string.IsNullOrEmpty(Label))
            {
                quantity.OpenComponent<MudText>(24);
                quantity.AddComponentParameter(25, "Typo", Typo.subtitle2);
                quantity.AddAttribute(26, "ChildContent", (RenderFragment)(text => text.AddContent(27, Label)));
                quantity.CloseComponent();
            }
        }));
        grid.CloseComponent();
        grid.CloseElement();

        grid.OpenElement(28, "div");
        grid.AddAttribute(29, "class", "numeric-grid-minus");
        grid.OpenComponent<MudFab>(30);
        grid.AddComponentParameter(31, "Color", Color.Primary);
        grid.AddComponentParameter(32, "StartIcon", PlusIcon);
        grid.AddComponentParameter(33, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, QuantityPlus));
        grid.AddComponentParameter(34, "Disabled", Disabled);
        grid.CloseComponent();
        grid.CloseElement();

        grid.CloseElement();
    }

    private async Task QuantityMinus()
    {
        // At 0 a press does nothing: no vibration and no callback, so this button never produces a
        // negative value. Example: Quantity 1 becomes 0 and reports 0, and a second press is
        // ignored.
        if (Quantity > 0)
        {
            Vibrator.Click();
            this.Quantity--;
            await QuantityChanged.InvokeAsync(Quantity);
            // Re-renders so the field shows the changed Quantity even if the parent does not pass
            // the value back as a parameter.
            StateHasChanged();
        }
    }
    private async Task QuantityPlus()
    {
        // There is no upper check here, so each press adds one, for example 4 becomes 5 and 5 is
        // sent to the parent.
        Vibrator.Click();
        this.Quantity++;
        await QuantityChanged.InvokeAsync(Quantity);
        StateHasChanged();
    }
    private void OnFocus()
    {
        // Selects the field's current text through the captured reference, so it needs the field
        // to have rendered first.
        _textField.SelectAsync();
    }
}
