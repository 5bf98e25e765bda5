/*
 * Renders the main app bar as one horizontal row. The row holds a menu icon button shown only
 * below the medium breakpoint, a link button to /dashboard with the application name and a logo,
 * and a trailing spacer. The menu button hands its click to DrawerService.ToggleDrawer, so the
 * drawer's open state lives in that service and not in this component. The application name is
 * read from ApplicationService on each render. Two private helpers wrap NavigationManager, one to
 * test whether the current URL contains a given page string and one to navigate to a page.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using PrilaTo.Core.Razor.Services;
using MudBlazor;

namespace PrilaTo.SelvaVel.Razor.Layouts.Components.AppBar;
public partial class SelvaVelAppBar : ComponentBase
{
    #region Dependency injection
    /// <summary>
    /// Navigationsmanager für das Umleiten zwischen Seiten und das Überwachen von Routen-Änderungen
    /// </summary>
    [Inject] private NavigationManager NavigationManager { get; set; } = default!;
    /// <summary>
    /// Dienst zur Steuerung der Sichtbarkeit des Seitenmenüs
    /// </summary>
    [Inject] private DrawerService DrawerService { get; set; } = default!;
    /// <summary>
    /// Dienst zum Anwenden und Verwalten des Anwendungsthemas
    /// </summary>
    [Inject] private ThemeService ThemeService { get; set; } = default!;
    /// <summary>
    /// Dienst zur Verwaltung von Anwendungsinformationen
    /// </summary>
    [Inject] private ApplicationService ApplicationService { get; set; } = default!;
    #endregion

    /// <summary>
    /// Baut die Kopfzeile mit Menü-Schaltfläche, Anwendungsname und Logo auf
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudAppBar>(0);
        builder.AddComponentParameter(1, "Elevation", 2);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(appBarContent =>
        {
            appBarContent.OpenComponent<MudStack>(3);
            appBarContent.AddComponentParameter(4, "Row", true);
            appBarContent.AddComponentParameter(5, "AlignItems", (AlignItems?)AlignItems.Center);
            appBarContent.AddComponentParameter(6, "Justify", (Justify?)Justify.FlexStart);
            // The full-width class lets the row span the whole bar, so the spacer at its end has
            // free width to take up.
            appBarContent.AddComponentParameter(7, "Class", "mud-width-full");
            appBarContent.AddAttribute(8, "ChildContent", (RenderFragment)(stack =>
            {
                // MudHidden with MdAndUp hides its content on medium and wider screens, so the
                // menu toggle appears only on smaller ones.
                stack.OpenComponent<MudHidden>(9);
                stack.AddComponentParameter(10, "Breakpoint", Breakpoint.MdAndUp);
                stack.AddAttribute(11, "ChildContent", (RenderFragment)(hiddenContent =>
                {
                    hiddenContent.OpenComponent<MudIconButton>(12);
                    // Icon takes raw SVG inner markup rather than an image URL.
                    hiddenContent.AddComponentParameter(13, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M3 18h18v-2H3v2zm0-5h18v-2H3v2zm0-7v2h18V6H3z\"/>");
                    hiddenContent.AddComponentParameter(14, "Color", Color.Inherit);
                    hiddenContent.AddComponentParameter(15, "Edge", Edge.Start);
                    // The lambda discards the MouseEventArgs and only toggles the drawer through
                    // the service.
                    hiddenContent.AddComponentParameter(16, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs e) => ToggleDrawer()));
                    hiddenContent.AddComponentParameter(17, "Class", "mt-1");
                    hiddenContent.CloseComponent();
                }));
                stack.CloseComponent();
                stack.AddMarkupContent(18, "\r\n        ");
                stack.OpenComponent<MudButton>(19);
                // Setting Href makes the button render as a link, so the browser navigates to
                // /dashboard without going through NavigateToPage.
                stack.AddComponentParameter(20, "Href", "/dashboard");
                stack.AddComponentParameter(21, "Color", Color.Inherit);
                stack.AddComponentParameter(22, "Class", "pl-0");
                stack.AddAttribute(23, "ChildContent", (RenderFragment)(buttonContent =>
                {
                    buttonContent.OpenComponent<MudText>(24);
                    buttonContent.AddComponentParameter(25, "Typo", Typo.h5);
                    buttonContent.AddAttribute(26, "ChildContent", (RenderFragment)(text => text.AddContent(27, ApplicationService.ApplicationName)));
                    buttonContent.CloseComponent();
                    buttonContent.AddMarkupContent(28, "\r\n            ");
                    buttonContent.OpenComponent<MudImage>(29);
                    // The _content/PrilaTo.Core.Razor/ prefix is that library's static web asset
                    // path, so the path must be changed if the library is renamed.
                    buttonContent.AddComponentParameter(30, "Src", "_content/PrilaTo.Core.Razor/img/triangle.png");
                    buttonContent.AddComponentParameter(31, "Height", (int?)17);
                    buttonContent.AddComponentParameter(32, "Class", "ml-2");
                    buttonContent.CloseComponent();
                }));
                stack.CloseComponent();
                stack.AddMarkupContent(33, "\r\n        ");
                // As the last child, the spacer takes up the remaining row width and keeps the
                // title and logo at the start.
                stack.OpenComponent<MudSpacer>(34);
                stack.CloseComponent();
            }));
            appBarContent.CloseComponent();
        }));
        builder.CloseComponent();
    }

    #region Methods
    /// <summary>
    /// Schaltet die Sichtbarkeit des Seitenmenüs um
    /// </summary>
    private void ToggleDrawer()
    {
        DrawerService.ToggleDrawer();
    }

    private bool IsActive(string page)
    {
        return NavigationManager.Uri.Contains(page,StringComparison.OrdinalIgnoreCase);
    }
    /// <summary>
    /// Behandelt Navigation zu unterschiedlichen Seiten
    /// </summary>
    private void NavigateToPage(string page)
    {
        // A relative page string is resolved against the app's base URI before navigating.
        NavigationManager.NavigateTo(page);
    }
    #endregion
}
