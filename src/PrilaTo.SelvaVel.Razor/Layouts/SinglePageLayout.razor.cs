/*
 * Renders a shell without a drawer for standalone pages. It emits the same theme, popover, dialog,
 * snackbar and navigation providers as DefaultLayout, then a MudLayout whose main content centres
 * Body on both axes, and finally the Blazor error bar markup. Only ThemeService is injected, and
 * its CurrentTheme is read on each render.
 */
using PrilaTo.Core.Razor.Navigation;
using PrilaTo.Core.Razor.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;


namespace PrilaTo.SelvaVel.Razor.Layouts;

public class SinglePageLayout : LayoutComponentBase
{
    [Inject]
    private ThemeService ThemeService { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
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
        // The bg-container class is added alongside the same inline background style that
        // DefaultLayout uses.
        builder.AddComponentParameter(12, "Class", "bg-container");
        builder.AddComponentParameter(13, "Style", "\r\nbackground: linear-gradient(to bottom right, var(--bg-gradient-start), var(--bg-gradient-end)), var(--bg-image-url);\r\nbackground-size: cover;\r\nbackground-position: center;\r\nbackground-repeat: no-repeat;\r\nbackground-blend-mode: overlay;\r\nwidth: 100%;\r\nheight: 100%;\r\npadding: 0;\r\nmargin: 0;\r\noverflow: auto");
        builder.AddAttribute(14, "ChildContent", (RenderFragment)(layoutContent =>
        {
            layoutContent.OpenComponent<MudMainContent>(15);
            // Vertical padding only, plus centring on both axes, places a single page element in
            // the middle of the layout. The left offset DefaultLayout leaves for its drawer is
            // absent.
            layoutContent.AddComponentParameter(16, "Style", " min-height:100%; padding:2em 0; display: flex; align-items: center; justify-content: center;");
            layoutContent.AddAttribute(17, "ChildContent", (RenderFragment)(mainContent =>
            {
                mainContent.AddContent(18, Body);
            }));
            layoutContent.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(19, "\r\n\r\n");
        // blazor-error-ui is the element id the Blazor client script reveals when an unhandled
        // error occurs. It sits after MudLayout, outside the themed layout.
        builder.AddMarkupContent(20, "<div id=\"blazor-error-ui\">\r\n    An unhandled error has occurred.\r\n    <a href class=\"reload\">Reload</a>\r\n    <a class=\"dismiss\">🗙</a></div>");
    }
}
