using Microsoft.AspNetCore.Components;

namespace PrilaTo.Core.Razor.Services;

/// <summary>
/// Broadcasts theme changes; subscribers re-read the theme when notified.
/// </summary>
public class ThemeService
{
    public ThemeService(NavigationManager navigationManager)
    {
    }

    public event Action? OnThemeChanged;

    public void UpdateTheme()
    {
        // With no subscribers nothing happens.
        OnThemeChanged?.Invoke();
    }
}
