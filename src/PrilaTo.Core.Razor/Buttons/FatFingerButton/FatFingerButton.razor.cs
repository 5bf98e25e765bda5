/*
 * Parameters for a large touch button whose only logic is the click handler, which vibrates the
 * device through the injected IVibratorService and then awaits the caller's OnClick callback.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using PrilaTo.Core.Razor.Services;
using MudBlazor;
    
namespace PrilaTo.Core.Razor.Buttons.FatFingerButton;

public partial class FatFingerButton
{
    #region Public Properties

    [Parameter]
    public RenderFragment? ChildContent { get; set; }

    [Parameter]
    public Color Color { get; set; } = Color.Primary;

    [Parameter]
    public Variant Variant { get; set; } = Variant.Filled;

    [Parameter]
    public bool Disabled { get; set; }

    [Parameter]
    public bool FullWidth { get; set; } = true;

    [Parameter]
    public Size Size { get; set; } = Size.Medium;

    [Parameter]
    public string Padding { get; set; } = "pa-6";

    [Parameter]
    public string? Class { get; set; }

    [Parameter]
    public EventCallback OnClick { get; set; }

    #endregion Public Properties

    #region Event handlers

    /// <summary>
    /// The vibration fires before the callback is awaited, so the feedback doesn't wait on a slow
    /// handler; with no OnClick bound, only the vibration happens.
    /// </summary>
    private async Task Clicked()
    {
        Vibrator.Click();
        await OnClick.InvokeAsync();
    }


    #endregion Event handlers

    #region Injected

    [Inject]
    private IVibratorService Vibrator { get; set; } = null!;



    #endregion Injected
}
