/*
 * Provides five Blazor layouts built in code. Each one renders the MudBlazor theme, popover,
 * dialog and snackbar providers and NavigationServiceComponent, then a MudLayout that holds the
 * routed page's Body. Each layout reads ThemeService.CurrentTheme when it renders, so a theme
 * change shows only once that layout re-renders. The first three differ only in MudLayout class
 * and in how MudMainContent is styled. The two app-bar layouts instead expose SectionOutlet slots
 * that pages fill from their own markup, and the clipped-drawer layout also mirrors
 * DrawerService's open state into a MudDrawer and sends drawer toggles back to the service.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Sections;
using PrilaTo.Core.Razor.Navigation;
using PrilaTo.Core.Razor.Services;
using MudBlazor;

namespace PrilaTo.Core.Razor.Layouts
{
    /// <summary>
    /// Lets page content grow past the viewport. MudMainContent only gets a min-height of 100%, and
    /// scrolling is left to the outer MudLayout, whose style ends in overflow: auto.
    /// </summary>
    public class DefaultLayout : LayoutComponentBase
    {
        /// <summary>
        /// Set by dependency injection before the first render, which is why the null-forgiving
        /// initializer is enough.
        /// </summary>
        [Inject]
        private ThemeService ThemeService { get; set; } = null!;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers must stay constant for each source position because Blazor's diff
            // matches frames by them between renders. Nested fragments continue the count rather
            // than restarting it, so keep new numbers increasing and unique when inserting frames.
            builder.OpenComponent<MudThemeProvider>(0);
            // Passed anew on every render of this layout, so MudThemeProvider sees a changed theme
            // only after the layout re-renders.
            builder.AddComponentParameter(1, "Theme", ThemeService.CurrentTheme);
            builder.CloseComponent();
            builder.OpenComponent<MudPopoverProvider>(2);
            builder.CloseComponent();
            builder.OpenComponent<MudDialogProvider>(3);
            builder.CloseComponent();
            builder.OpenComponent<MudSnackbarProvider>(4);
            builder.CloseComponent();
            builder.OpenComponent<NavigationServiceComponent>(5);
            builder.CloseComponent();

            builder.OpenComponent<MudLayout>(6);
            // The background layers a gradient over an image, both taken from CSS custom
            // properties that this code does not define.
            builder.AddComponentParameter(7, "Style", "\r\nbackground: linear-gradient(to bottom right, var(--bg-gradient-start), var(--bg-gradient-end)), var(--bg-image-url);\r\nbackground-size: cover;\r\nbackground-position: center;\r\nbackground-repeat: no-repeat;\r\nbackground-blend-mode: overlay;\r\nwidth: 100%;\r\nheight: 100%;\r\npadding: 0;\r\nmargin: 0;\r\noverflow: auto");
            builder.AddAttribute(8, "ChildContent", (RenderFragment)(layout =>
            {
                layout.OpenComponent<MudMainContent>(9);
                layout.AddComponentParameter(10, "Style", " min-height:100%; padding:1em; display: flex;");
                // Body is the routed page's content supplied by LayoutComponentBase; putting it
                // inside MudMainContent applies the padding and flex styling to it.
                layout.AddAttribute(11, "ChildContent", (RenderFragment)(main => main.AddContent(12, Body)));
                layout.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// Same as DefaultLayout except MudMainContent is fixed to full height with overflow hidden. A
    /// page taller than the viewport is clipped here and must scroll its own inner regions.
    /// </summary>
    public class DefaultLayoutNoScroll : LayoutComponentBase
    {
        [Inject]
        private ThemeService ThemeService { get; set; } = null!;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudThemeProvider>(0);
            builder.AddComponentParameter(1, "Theme", ThemeService.CurrentTheme);
            builder.CloseComponent();
            builder.OpenComponent<MudPopoverProvider>(2);
            builder.CloseComponent();
            builder.OpenComponent<MudDialogProvider>(3);
            builder.CloseComponent();
            builder.OpenComponent<MudSnackbarProvider>(4);
            builder.CloseComponent();
            builder.OpenComponent<NavigationServiceComponent>(5);
            builder.CloseComponent();

            builder.OpenComponent<MudLayout>(6);
            builder.AddComponentParameter(7, "Style", "\r\nbackground: linear-gradient(to bottom right, var(--bg-gradient-start), var(--bg-gradient-end)), var(--bg-image-url);\r\nbackground-size: cover;\r\nbackground-position: center;\r\nbackground-repeat: no-repeat;\r\nbackground-blend-mode: overlay;\r\nwidth: 100%;\r\nheight: 100%;\r\npadding: 0;\r\nmargin: 0;\r\noverflow: auto");
            builder.AddAttribute(8, "ChildContent", (RenderFragment)(layout =>
            {
                layout.OpenComponent<MudMainContent>(9);
                layout.AddComponentParameter(10, "Style", " height:100%; padding:1em; display: flex; overflow: hidden; ");
                layout.AddAttribute(11, "ChildContent", (RenderFragment)(main => main.AddContent(12, Body)));
                layout.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// Centres the page on both axes inside the main content, with 1em of vertical padding and none
    /// at the sides, so a small card ends up in the middle of the viewport.
    /// </summary>
    public class SinglePageLayout : LayoutComponentBase
    {
        [Inject]
        private ThemeService ThemeService { get; set; } = null!;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudThemeProvider>(0);
            builder.AddComponentParameter(1, "Theme", ThemeService.CurrentTheme);
            builder.CloseComponent();
            builder.OpenComponent<MudPopoverProvider>(2);
            builder.CloseComponent();
            builder.OpenComponent<MudDialogProvider>(3);
            builder.CloseComponent();
            builder.OpenComponent<MudSnackbarProvider>(4);
            builder.CloseComponent();
            builder.OpenComponent<NavigationServiceComponent>(5);
            builder.CloseComponent();

            builder.OpenComponent<MudLayout>(6);
            // Here bg-container goes on MudLayout itself, whereas the app-bar layouts put it on a
            // div around Body.
            builder.AddComponentParameter(7, "Class", "bg-container");
            builder.AddComponentParameter(8, "Style", "\r\nbackground: linear-gradient(to bottom right, var(--bg-gradient-start), var(--bg-gradient-end)), var(--bg-image-url);\r\nbackground-size: cover;\r\nbackground-position: center;\r\nbackground-repeat: no-repeat;\r\nbackground-blend-mode: overlay;\r\nwidth: 100%;\r\nheight: 100%;\r\npadding: 0;\r\nmargin: 0;\r\noverflow: auto");
            builder.AddAttribute(9, "ChildContent", (RenderFragment)(layout =>
            {
                layout.OpenComponent<MudMainContent>(10);
                layout.AddComponentParameter(11, "Style", " min-height:100%; padding:1em 0; display: flex; align-items: center; justify-content: center; ");
                layout.AddAttribute(12, "ChildContent", (RenderFragment)(main => main.AddContent(13, Body)));
                layout.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// Renders no app bar itself: a page supplies one through SectionContent with the section name
    /// "AppBar".
    /// </summary>
    public class TopAppBarLayout : LayoutComponentBase
    {
        [Inject]
        private ThemeService ThemeService
        {
            get;
            set;
        } = null!;

        [Inject]
        private ApplicationService ApplicationService { get; set; } = null!;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudThemeProvider>(0);
            builder.AddComponentParameter(1, "Theme", ThemeService.CurrentTheme);
            builder.CloseComponent();
            builder.OpenComponent<MudPopoverProvider>(2);
            builder.CloseComponent();
            builder.OpenComponent<MudDialogProvider>(3);
            builder.CloseComponent();
            builder.OpenComponent<MudSnackbarProvider>(4);
            builder.CloseComponent();
            builder.OpenComponent<NavigationServiceComponent>(5);
            builder.CloseComponent();

            builder.OpenComponent<MudLayout>(6);
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(layout =>
            {
                layout.OpenComponent<SectionOutlet>(8);
                // Matching is by exact string, so a SectionContent with a differently spelled name
                // leaves this outlet empty.
                layout.AddComponentParameter(9, "SectionName", "AppBar");
                layout.CloseComponent();

                layout.OpenComponent<MudMainContent>(10);
                layout.AddComponentParameter(11, "Class", "mud-height-full");
                layout.AddAttribute(12, "ChildContent", (RenderFragment)(main =>
                {
                    main.OpenElement(13, "div");
                    main.AddAttribute(14, "class", "bg-container");
                    main.AddContent(15, Body);
                    main.CloseElement();
                }));
                layout.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// Hosts a top bar and a persistent drawer, both filled by pages through section outlets keyed
    /// on the static objects below. The drawer's open state is held by DrawerService, not by this
    /// component.
    /// </summary>
    public class TopAppBarWithClippedDrawerLayout: LayoutComponentBase, IDisposable
    {
        /// <summary>
        /// Section identities compared by reference: a page must pass this same instance as
        /// SectionId to render into the top bar or drawer. Being static, they can be reached
        /// through the type without a layout instance.
        /// </summary>
        public static object TopbarSection = new();
        public static object Drawer = new();

        [Inject]
        private DrawerService DrawerService { get; set; } = null!;

        [Inject]
        private ThemeService ThemeService { get; set; } = null!;

        [Inject]
        private ApplicationService ApplicationService { get; set; } = null!;

        /// <summary>
        /// Handlers are added here and removed in Dispose, so a layout that was left is no longer
        /// registered with DrawerService.
        /// </summary>
        protected override void OnInitialized()
        {
            DrawerService.OnDrawerOpened += OnDrawerOpened;
            DrawerService.OnDrawerClosed += OnDrawerClosed;
        }

        public void Dispose()
        {
            DrawerService.OnDrawerOpened -= OnDrawerOpened;
            DrawerService.OnDrawerClosed -= OnDrawerClosed;
        }

        /// <summary>
        /// InvokeAsync moves StateHasChanged onto the renderer's dispatcher, which Blazor requires
        /// when a handler is raised outside it; the new render reads DrawerService.IsOpen again.
        /// </summary>
        private void OnDrawerOpened()
        {
            InvokeAsync(() =>
            {
                StateHasChanged();
            });
        }

        private void OnDrawerClosed()
        {
            InvokeAsync(() =>
            {
                StateHasChanged();
            });
        }

        /// <summary>
        /// MudDrawer calls this when it asks to change its open state, and the value goes to
        /// DrawerService instead of a local field. Because the callback is created with this layout
        /// as receiver, Blazor re-renders the layout after it runs. Open then reads
        /// DrawerService.IsOpen, so the drawer shows whatever state the service holds.
        /// </summary>
        private void OpenChanged(bool isOpen)
        {
            DrawerService.SetDrawerState(isOpen);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudThemeProvider>(0);
            builder.AddComponentParameter(1, "Theme", ThemeService.CurrentTheme);
            builder.CloseComponent();
            builder.OpenComponent<MudPopoverProvider>(2);
            builder.CloseComponent();
            builder.OpenComponent<MudDialogProvider>(3);
            builder.CloseComponent();
            builder.OpenComponent<MudSnackbarProvider>(4);
            builder.CloseComponent();
            builder.OpenComponent<NavigationServiceComponent>(5);
            builder.CloseComponent();

            builder.OpenComponent<MudLayout>(6);
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(layout =>
            {
                layout.OpenComponent<SectionOutlet>(8);
                layout.AddComponentParameter(9, "SectionId", TopbarSection);
                layout.CloseComponent();

                layout.OpenComponent<MudDrawer>(10);
                // Open is read from the service on each render rather than stored here, so the
                // service decides whether the drawer is open.
                layout.AddComponentParameter(11, "Open", DrawerService.IsOpen);
                layout.AddComponentParameter(12, "OpenChanged", EventCallback.Factory.Create<bool>(this, OpenChanged));
                // ClipMode Always places the drawer below the top bar rather than over it.
                layout.AddComponentParameter(13, "ClipMode", DrawerClipMode.Always);
                layout.AddComponentParameter(14, "Elevation", 2);
                layout.AddComponentParameter(15, "Variant", DrawerVariant.Persistent);
                layout.AddComponentParameter(16, "Color", Color.Tertiary);
                layout.AddAttribute(17, "ChildContent", (RenderFragment)(drawer =>
                {
                    drawer.OpenElement(18, "div");
                    drawer.AddAttribute(19, "class", "bg-drawer");
                    // Pages render drawer content into this outlet by using the Drawer object as
                    // their SectionId; the bg-drawer div wraps it for styling.
                    drawer.OpenComponent<SectionOutlet>(20);
                    drawer.AddComponentParameter(21, "SectionId", Drawer);
                    drawer.CloseComponent();
                    drawer.CloseElement();
                }));
                layout.CloseComponent();

                layout.OpenComponent<MudMainContent>(22);
                // Main content is sized to the full viewport height, and Body is wrapped in a
                // bg-container div as in TopAppBarLayout.
                layout.AddComponentParameter(23, "Style", "height:100vh;");
                layout.AddAttribute(24, "ChildContent", (RenderFragment)(main =>
                {
                    main.OpenElement(25, "div");
                    main.AddAttribute(26, "class", "bg-container");
                    main.AddContent(27, Body);
                    main.CloseElement();
                }));
                layout.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
