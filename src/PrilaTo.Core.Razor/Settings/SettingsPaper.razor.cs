/*
 * Declares the parameters of a container component: child content, an optional style, elevation 1
 * and outlined by default.
 */
using Microsoft.AspNetCore.Components;

namespace PrilaTo.Core.Razor.Settings;

public partial class SettingsPaper
{
    [Parameter] public RenderFragment? ChildContent { get; set; }
    [Parameter] public string? Style { get; set; }
    [Parameter] public int Elevation { get; set; } = 1;
    [Parameter] public bool Outlined { get; set; } = true;
}
