using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace PrilaTo.Core.Razor.Services;

/// <summary>
/// Broadcasts theme changes; subscribers re-read the theme when notified.
/// </summary>
public class ThemeService
{
    public ThemeService(NavigationManager navigationManager, ApplicationService applicationService)
    {
        CurrentTheme = applicationService.DefaultTheme;
    }

    /// <summary>
    /// The theme in use: the configured DefaultTheme.
    /// </summary>
    public MudTheme CurrentTheme { get; }

    /// <summary>
    /// The palette in use; the layouts show the light one.
    /// </summary>
    public Palette CurrentPalette => CurrentTheme.PaletteLight;

    public event Action? OnThemeChanged;

    public void UpdateTheme()
    {
        // With no subscribers nothing happens.
        OnThemeChanged?.Invoke();
    }
}
