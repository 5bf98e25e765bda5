/*
 * Wraps an animated icon in a large touch button and keeps an AnimatedIconConfig in step with the
 * component's parameters. Each parameter pass, and each real change of Disabled, rebuilds the
 * config from scratch. While the button is disabled, both colours become the theme palette's
 * disabled-text colour and the trigger becomes Sequence in place of the chosen one. Colours the
 * caller leaves unset fall back to the palette's surface colour during initialisation. A click
 * vibrates the device, then awaits the caller's OnClick callback.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using PrilaTo.Core.Razor.Animations;
using PrilaTo.Core.Razor.Services;
using MudBlazor;

namespace PrilaTo.Core.Razor.Buttons.FatFingerAnimatedIconButton;

public partial class FatFingerAnimatedIconButton
{
    #region Private Fields

    private AnimatedIcon? _icon = null!;

    private bool _disabled = false;

    /// <summary>
    /// Replaced with a new instance on every rebuild and never changed in place.
    /// </summary>
    private AnimatedIconConfig _config = new();

    #endregion Private Fields

    #region Public Properties

    [Parameter]
    public RenderFragment? ChildContent { get; set; }

    [Parameter]
    public bool Disabled
    {
        get => _disabled;
        set
        {
            // Only a real change rebuilds the config here; OnParametersSet rebuilds it on every
            // parameter pass anyway.
            if (_disabled == value) return;

            _disabled = value;

            UpdateIconConfig();
        }
    }

    [Parameter]
    public bool FullWidth { get; set; } = true;

    [Parameter]
    public Variant Variant { get; set; } = Variant.Filled;

    [Parameter]
    public Color Color { get; set; } = Color.Primary;

    [Parameter]
    public string? PrimaryColor { get; set; }

    [Parameter]
    public string? SecondaryColor { get; set; }

    [Parameter]
    public string? Source { get; set; }

    [Parameter]
    public string State { get; set; } = "hover-pinch";

    [Parameter]
    public string Size { get; set; } = "40px";

    [Parameter]
    public AnimationTrigger Trigger { get; set; } = AnimationTrigger.Loop;

    [Parameter]
    public int LoopDelay { get; set; } = 5000;

    [Parameter]
    public StrokeThickness Stroke { get; set; } = StrokeThickness.Bold;

    [Parameter]
    public string Padding { get; set; } = "pa-6";

    [Parameter]
    public string? Class { get; set; }

    [Parameter]
    public string? Style { get; set; }

    [Parameter]
    public EventCallback OnClick {  get; set; }

    [Inject]
    ThemeService Theme { get; set; } = null!;

    [Inject]
    IVibratorService Vibrator { get; set; } = null!;

    #endregion Public Properties

    #region Private Properties

    /// <summary>
    /// CSS class chosen by content: with ChildContent the button gets the text-and-icon class, and
    /// without it the icon-only class.
    /// </summary>
    private string IconOnly => ChildContent is not null ? "fat-finger-animated-icon-button" : "fat-finger-animated-icon-button-icon-only";

    #endregion Private Properties

    #region Overriden methods

    protected override void OnInitialized()
    {
        // The palette's surface colour stands in only for a colour the caller didn't pass.
        PrimaryColor ??= Theme.CurrentPalette.Surface.ToString();
        SecondaryColor ??= Theme.CurrentPalette.Surface.ToString();
    }

    protected override void OnParametersSet()
    {
        // Blazor assigns parameters, including Disabled through its setter, before OnInitialized
        // runs, so this is the rebuild that sees the surface-colour fallbacks.
        UpdateIconConfig();
    }

    #endregion Overriden methods

    #region Event handlers

    private void UpdateIconConfig()
    {
        var primary = _disabled ? Theme.CurrentPalette.TextDisabled.ToString() : PrimaryColor;
        var secondary = _disabled ? Theme.CurrentPalette.TextDisabled.ToString() : SecondaryColor;
        // For example, the default Loop becomes Sequence while disabled, and Trigger is used again
        // on the first rebuild after Disabled turns false.
        var trigger = _disabled ? AnimationTrigger.Sequence : Trigger;

        _config = new()
        {
            Target = ".animated-button",
            Source = Source,
            Trigger = trigger,
            State = State,
            PrimaryColor = primary,
            SecondaryColor = secondary,
            Size = Size,
            Stroke = Stroke,
            LoopDelay = LoopDelay
        };
    }

    private async Task Clicked()
    {
        Vibrator.Click();
        await OnClick.InvokeAsync();
    }

    #endregion Event handlers
}
