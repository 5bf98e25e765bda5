using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using PrilaTo.Core.Razor.Services;
using MudBlazor;

namespace PrilaTo.SelvaVel.Razor.Layouts.Components.AppBar;
public partial class SinglePageAppBar : ComponentBase
{
    #region Dependency injection
    /// <summary>
    /// Navigationsmanager für das Umleiten zwischen Seiten und das Überwachen von Routen-Änderungen
    /// </summary>
    [Inject] private NavigationManager NavigationManager { get; set; } = default!;
    /// <summary>
    /// Dienst zum Steuern der Sichtbarkeit des Seitenmenüs
    /// </summary>
    [Inject] private DrawerService DrawerService { get; set; } = default!;
    /// <summary>
    /// Dienst zum Anwenden und Verwalten des Anwendungsthemas
    /// </summary>
    [Inject] private ThemeService ThemeService { get; set; } = default!;
    /// <summary>
    /// Dienst zur Verwaltung der Anwendungsinformationen
    /// </summary>
    [Inject] private ApplicationService ApplicationService { get; set; } = default!;
    #endregion

    /// <summary>
    /// Baut die Kopfzeile mit Anwendungsname und Logo auf
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudAppBar>(0);
        builder.AddComponentParameter(1, "Elevation", 2);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(appBarContent =>
        {
            // Spacing 0 keeps the logo right next to the name, with only its own ml-2 margin
            // between them.
            appBarContent.OpenComponent<MudStack>(3);
            appBarContent.AddComponentParameter(4, "Row", true);
            appBarContent.AddComponentParameter(5, "Spacing", 0);
            // The AlignItems and Justify parameters are nullable in MudStack, so the casts are
            // needed for the parameter types to match.
            appBarContent.AddComponentParameter(6, "AlignItems", (AlignItems?)AlignItems.Center);
            appBarContent.AddAttribute(7, "ChildContent", (RenderFragment)(stack =>
            {
                stack.OpenComponent<MudText>(8);
                stack.AddComponentParameter(9, "Typo", Typo.h5);
                // ApplicationName is read on each render. A later change shows only after this
                // component re-renders.
                stack.AddAttribute(10, "ChildContent", (RenderFragment)(text => text.AddContent(11, ApplicationService.ApplicationName)));
                stack.CloseComponent();
                stack.AddMarkupContent(12, "\r\n        ");
                stack.OpenComponent<MudImage>(13);
                // The _content/PrilaTo.Core.Razor/ prefix is the static web asset path of that
                // library. The image path must be changed if the library is renamed.
                stack.AddComponentParameter(14, "Src", "_content/PrilaTo.Core.Razor/img/triangle.png");
                stack.AddComponentParameter(15, "Height", (int?)17);
                stack.AddComponentParameter(16, "Class", "ml-2");
                stack.CloseComponent();
                stack.AddMarkupContent(17, "\r\n    ");
                // The trailing spacer pushes any later app bar content to the far end. Nothing
                // follows it here.
                stack.OpenComponent<MudSpacer>(18);
                stack.CloseComponent();
            }));
            appBarContent.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
