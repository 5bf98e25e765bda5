/*
 * Enumerates the two theme kinds, Light and Dark.
 */
namespace PrilaTo.Core.Razor.Services;

public enum ThemeType
{
    Light,
    Dark
}
