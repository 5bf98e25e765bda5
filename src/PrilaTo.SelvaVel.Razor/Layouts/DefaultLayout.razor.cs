/*
 * Renders the main application shell directly through a RenderTreeBuilder. At the root are a theme
 * provider fed from ThemeService.CurrentTheme, then the popover, dialog and snackbar providers and
 * NavigationServiceComponent, all as siblings. After them comes a MudLayout holding a mini drawer
 * that stays open and wraps SelvaVelDrawer. Next to the drawer is a main content area that
 * receives the routed page through Body.
 */
using PrilaTo.Core.Razor.Navigation;
using PrilaTo.Core.Razor.Services;
using PrilaTo.SelvaVel.Razor.Layouts.Components.Drawer;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;


namespace PrilaTo.SelvaVel.Razor.Layouts;

public class DefaultLayout : LayoutComponentBase
{
    [Inject]
    private ThemeService ThemeService { get; set; }

    [Inject]
    private ApplicationService ApplicationService { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed literals tied to their place in the code. Blazor's diff
        // matches frames by them across renders, so reusing or shuffling numbers while editing
        // breaks updates. CurrentTheme is read on every render of this layout, so a theme change
        // shows only after the layout re-renders.
        builder.OpenComponent<MudThemeProvider>(0);
        builder.AddComponentParameter(1, "Theme", ThemeService.CurrentTheme);
        builder.CloseComponent();
        builder.AddMarkupContent(2, "\r\n");
        builder.OpenComponent<MudPopoverProvider>(3);
        builder.CloseComponent();
        builder.AddMarkupContent(4, "\r\n");
        builder.OpenComponent<MudDialogProvider>(5);
        builder.CloseComponent();
        builder.AddMarkupContent(6, "\r\n");
        builder.OpenComponent<MudSnackbarProvider>(7);
        builder.CloseComponent();
        builder.AddMarkupContent(8, "\r\n");
        builder.OpenComponent<NavigationServiceComponent>(9);
        builder.CloseComponent();
        builder.AddMarkupContent(10, "\r\n\r\n");

        builder.OpenComponent<MudLayout>(11);
        // The gradient colours and image are CSS variables resolved by the browser. This string
        // only sets how they blend and fill the full-size layout, with overflow scrolling inside
        // it.
        builder.AddComponentParameter(12, "Style", "\r\n    background: linear-gradient(to bottom right, var(--bg-gradient-start), var(--bg-gradient-end)), var(--bg-image-url);\r\n    background-size: cover;\r\n    background-position: center;\r\n    background-repeat: no-repeat;\r\n    background-blend-mode: overlay;\r\n    width: 100%;\r\n    height: 100%;\r\n    padding: 0;\r\n    margin: 0;\r\n    overflow: auto");
        builder.AddAttribute(13, "ChildContent", (RenderFragment)(layoutContent =>
        {
            layoutContent.OpenComponent<MudDrawer>(14);
            // Open is fixed to true together with the Mini variant, and nothing here toggles it,
            // so the drawer is never hidden.
            layoutContent.AddComponentParameter(15, "Open", true);
            layoutContent.AddComponentParameter(16, "ClipMode", DrawerClipMode.Never);
            layoutContent.AddComponentParameter(17, "Elevation", 2);
            layoutContent.AddComponentParameter(18, "Variant", DrawerVariant.Mini);
            layoutContent.AddComponentParameter(19, "Class", "mud-elevation-2 rounded ma-4 py-4 px-2");
            layoutContent.AddComponentParameter(20, "Color", Color.Tertiary);
            // Subtracting 2em keeps the drawer and its margin class within the layout's full
            // height.
            layoutContent.AddComponentParameter(21, "Style", "height: calc(100% - 2em); background-color: var(--mud-palette-surface) !important;");
            layoutContent.AddAttribute(22, "ChildContent", (RenderFragment)(drawerContent =>
            {
                drawerContent.OpenComponent<SelvaVelDrawer>(23);
                drawerContent.CloseComponent();
            }));
            layoutContent.CloseComponent();
            layoutContent.AddMarkupContent(24, "\r\n    ");
            layoutContent.OpenComponent<MudMainContent>(25);
            layoutContent.AddComponentParameter(26, "Style", " min-height:100%; padding:2em 0em 2em 1em; display: flex;");
            layoutContent.AddAttribute(27, "ChildContent", (RenderFragment)(mainContent =>
            {
                // Body is the routed page's fragment from LayoutComponentBase. It is read when
                // this nested fragment runs, during MudMainContent's render.
                mainContent.AddContent(28, Body);
            }));
            layoutContent.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
