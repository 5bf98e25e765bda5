/*
 * Supplies ready-made animated icon settings whose colours come from the active theme. Each
 * property builds a new AnimatedIconConfig every time it is read, reading
 * ThemeService.CurrentPalette at that moment, so a palette change shows up the next time a
 * component reads the property. Most presets share a 250px size, a light stroke and a looping
 * trigger, and differ in source, colours and delay. ApprovedChecked uses a sequence trigger.
 * ArrowLeft is smaller, uses a regular stroke and sets an explicit State.
 */
using PrilaTo.Core.Razor.Animations;

namespace PrilaTo.Core.Razor.Services;

public class AnimatedIconService
{
    private readonly ThemeService _themeService;

    public AnimatedIconService(ThemeService themeService)
    {
        _themeService = themeService;
    }

    /// <summary>
    /// The palette colours are nullable, and .Value throws InvalidOperationException when the
    /// current palette lacks a colour. So each colour a preset reads must be set in the active
    /// palette, or reading the property throws.
    /// </summary>
    public AnimatedIconConfig SystemCheck => new AnimatedIconConfig
    {
        Source = "wired-outline-2529-ecg-hover-pinch",
        PrimaryColor = _themeService.CurrentPalette.GrayLight,
        SecondaryColor = _themeService.CurrentPalette.Primary!.Value,
        Trigger = AnimationTrigger.Loop,
        LoopDelay = 2500,
        Size = "250px",
        Stroke = StrokeThickness.Light
    };

    public AnimatedIconConfig ErrorCrossHoverPinch => new AnimatedIconConfig
    {
        Source = "wired-outline-25-error-cross-hover-pinch",
        PrimaryColor = _themeService.CurrentPalette.GrayLight,
        SecondaryColor = _themeService.CurrentPalette.Error!.Value,
        Trigger = AnimationTrigger.Loop,
        LoopDelay = 5000,
        Size = "250px",
        Stroke = StrokeThickness.Light
    };

    public AnimatedIconConfig EmojiSad => new AnimatedIconConfig
    {
        Source = "wired-outline-263-emoji-sad-hover-pinch",
        PrimaryColor = _themeService.CurrentPalette.Primary!.Value,
        SecondaryColor = _themeService.CurrentPalette.Error!.Value,
        Trigger = AnimationTrigger.Loop,
        LoopDelay = 5000,
        Size = "250px",
        Stroke = StrokeThickness.Light
    };

    public AnimatedIconConfig CloudDownload => new AnimatedIconConfig
    {
        Source = "wired-outline-3-cloud-download-hover-slide",
        PrimaryColor = _themeService.CurrentPalette.Primary!.Value,
        SecondaryColor = _themeService.CurrentPalette.Dark!.Value,
        Trigger = AnimationTrigger.Loop,
        LoopDelay = 2000,
        Size = "250px",
        Stroke = StrokeThickness.Light
    };

    /// <summary>
    /// This is the only preset with a LoopDelay of zero.
    /// </summary>
    public AnimatedIconConfig CloudRefresh => new AnimatedIconConfig
    {
        Source = "wired-outline-10-cloud-refresh",
        PrimaryColor = _themeService.CurrentPalette.Primary!.Value,
        SecondaryColor = _themeService.CurrentPalette.Dark!.Value,
        Trigger = AnimationTrigger.Loop,
        LoopDelay = 0,
        Size = "250px",
        Stroke = StrokeThickness.Light
    };

    public AnimatedIconConfig GearsSettingsDouble => new AnimatedIconConfig
    {
        Source = "wired-outline-40-gears-settings-double",
        PrimaryColor = _themeService.CurrentPalette.Primary!.Value,
        SecondaryColor = _themeService.CurrentPalette.Dark!.Value,
        Trigger = AnimationTrigger.Loop,
        LoopDelay = 2000,
        Size = "250px",
        Stroke = StrokeThickness.Light
    };
    
    /// <summary>
    /// This preset uses Sequence instead of Loop, yet it still sets LoopDelay.
    /// </summary>
    public AnimatedIconConfig ApprovedChecked => new AnimatedIconConfig
    {
        Source = "wired-outline-24-approved-checked",
        PrimaryColor = _themeService.CurrentPalette.Primary!.Value,
        SecondaryColor = _themeService.CurrentPalette.Dark!.Value,
        Trigger = AnimationTrigger.Sequence,
        LoopDelay = 2000,
        Size = "250px",
        Stroke = StrokeThickness.Light
    };
    /// <summary>
    /// This is the only preset that sets State; the others leave it at its default.
    /// </summary>
    public AnimatedIconConfig ArrowLeft => new AnimatedIconConfig
    {
        Source = "wired-outline-2753-arrow-big-left-hover-pointing",
        PrimaryColor = _themeService.CurrentPalette.Primary!.Value,
        SecondaryColor = _themeService.CurrentPalette.Dark!.Value,
        State = "hover-pointing",
        Trigger = AnimationTrigger.Loop,
        LoopDelay = 2000,
        Size = "50px",
        Stroke = StrokeThickness.Regular
    };
}
