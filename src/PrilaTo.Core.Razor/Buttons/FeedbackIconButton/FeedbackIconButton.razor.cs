/*
 * An icon button that vibrates on click and forwards the click to OnClick, ignoring further clicks
 * while the previous callback is still running.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using PrilaTo.Core.Razor.Services;
using MudBlazor;

namespace PrilaTo.Core.Razor.Buttons.FeedbackIconButton;

public partial class FeedbackIconButton
{
    #region Public Properties

    [Parameter]
    public string? Icon { get; set; }

    [Parameter]
    public EventCallback OnClick { get; set; }

    [Parameter]
    public bool Disabled { get; set; }

    [Parameter]
    public Size Size { get; set; } = Size.Medium;

    [Parameter]
    public Color Color { get; set; } = Color.Inherit;

    [Parameter]
    public string? Class { get; set; }

    [Parameter]
    public string? Style { get; set; }

    [Parameter]
    public Variant Variant { get; set; }

    #endregion Public Properties

    #region Event Handlers

    #region Internal Field

    /// <summary>
    /// True from the start of a click until its OnClick callback has completed.
    /// </summary>
    private bool isClicking = false;

    #endregion

    private async Task Clicked()
    {
        // A click that arrives while a handler is still being awaited returns here with no
        // vibration and no callback; the flag is cleared only after that await finishes.
        if (isClicking) return;

        isClicking = true;

        Vibrator.Click();

        await OnClick.InvokeAsync();

        isClicking = false;
    }

    #endregion Event Handlers

    #region Injected

    [Inject]
    private IVibratorService Vibrator { get; set; } = null!;

    #endregion Injected
}
