/*
 * Declares the services Blazor injects into the TestHome component.
 */
using Microsoft.AspNetCore.Components;
using PrilaTo.SelvaVel.Razor.Services;
using PrilaTo.Core.Razor.Services;

namespace PrilaTo.SelvaVel.Razor.Pages.Home;

public partial class TestHome
{
    /// <summary>
    /// Blazor assigns these properties after construction, so they are still null inside a
    /// constructor.
    /// </summary>
    [Inject] NavigationManager NavigationManager { get; set; }

    [Inject] SystemCheckService SystemCheckService { get; set; }

    [Inject] AnimatedIconService AnimatedIconService { get; set; }

}
