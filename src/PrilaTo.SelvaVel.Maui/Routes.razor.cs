/*
 * Builds the app's root UI: a navigation service component, then a router that looks for routable
 * components in the MAUI assembly and in the assembly holding the Home page. A matched route goes
 * to SelvaVelRouteView along with DefaultLayout. An unmatched route shows a 404 panel inside
 * SinglePageLayout. OnInitialized runs before the first render, so it fills _errorIcon before the
 * NotFound content reads it. The icon takes its colours from the theme palette at that moment, and
 * this code does not rebuild it afterwards.
 */
using System.Reflection;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using PrilaTo.Core.Razor.Animations;
using PrilaTo.Core.Razor.Navigation;
using PrilaTo.Core.Razor.Services;
using PrilaTo.SelvaVel.Razor.Layouts;
using PrilaTo.SelvaVel.Razor.RouteViews;
using MudBlazor;

namespace PrilaTo.SelvaVel.Maui
{
    public class Routes : ComponentBase
    {
        /// <summary>
        /// Set in OnInitialized; the null-forgiving initializer only satisfies nullability until
        /// then.
        /// </summary>
        private AnimatedIconConfig _errorIcon = null!;

        /// <summary>
        /// Injected before OnInitialized runs, which lets that method read the current palette.
        /// </summary>
        [Inject] ThemeService ThemeService { get; set; } = null!;

        /// <summary>
        /// The integer passed with each call is a sequence number Blazor uses to diff render trees,
        /// so each must stay fixed to its position and increase through the method; reusing or
        /// reordering them breaks incremental updates.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // Rendered as a sibling ahead of the router, so it is present whichever branch the
            // router takes.
            __builder.OpenComponent<NavigationServiceComponent>(0);
            __builder.CloseComponent();
            __builder.AddMarkupContent(1, "\r\n");
            __builder.OpenComponent<Router>(2);
            // Routable components in this assembly are matched against the current URL.
            __builder.AddComponentParameter(3, "AppAssembly", typeof(MauiProgram).Assembly);
            // Pages in the shared library are routable only because their assembly is listed here;
            // pages from any further library need their assembly added to this array.
            __builder.AddComponentParameter(4, "AdditionalAssemblies", new Assembly[] { typeof(PrilaTo.SelvaVel.Razor.Pages.Home.Home).Assembly });
            // The router invokes this with the matched route data, which is forwarded unchanged to
            // SelvaVelRouteView together with the DefaultLayout type.
            __builder.AddAttribute(5, "Found", (RenderFragment<RouteData>)(routeData => __builder2 =>
            {
                __builder2.OpenComponent<SelvaVelRouteView>(6);
                __builder2.AddComponentParameter(7, "RouteData", routeData);
                __builder2.AddComponentParameter(8, "DefaultLayout", typeof(DefaultLayout));
                __builder2.CloseComponent();
            }));
            // Shown when no routable component matches the URL; LayoutView places it in
            // SinglePageLayout rather than DefaultLayout.
            __builder.AddAttribute(9, "NotFound", (RenderFragment)(__builder2 =>
            {
                __builder2.OpenComponent<LayoutView>(10);
                __builder2.AddComponentParameter(11, "Layout", typeof(SinglePageLayout));
                __builder2.AddAttribute(12, "ChildContent", (RenderFragment)(__builder3 =>
                {
                    __builder3.OpenComponent<MudContainer>(13);
                    __builder3.AddComponentParameter(14, "MaxWidth", MaxWidth.Medium);
                    __builder3.AddComponentParameter(15, "Class", "py-12 mud-height-full align-content-center justify-items-center");
                    __builder3.AddAttribute(16, "ChildContent", (RenderFragment)(__builder4 =>
                    {
                        __builder4.OpenComponent<MudPaper>(17);
                        __builder4.AddComponentParameter(18, "Class", "pa-8");
                        __builder4.AddComponentParameter(19, "Elevation", 2);
                        __builder4.AddAttribute(20, "ChildContent", (RenderFragment)(__builder5 =>
                        {
                            __builder5.OpenComponent<MudGrid>(21);
                            __builder5.AddAttribute(22, "ChildContent", (RenderFragment)(__builder6 =>
                            {
                                // On a 12-column grid, xs 12 gives each item a full row on small
                                // screens, while md 4 here and md 8 below put icon and text side
                                // by side from medium width (4 + 8 = 12).
                                __builder6.OpenComponent<MudItem>(23);
                                __builder6.AddComponentParameter(24, "xs", 12);
                                __builder6.AddComponentParameter(25, "md", 4);
                                __builder6.AddAttribute(26, "ChildContent", (RenderFragment)(__builder7 =>
                                {
                                    __builder7.OpenComponent<MudStack>(27);
                                    __builder7.AddComponentParameter(28, "AlignItems", AlignItems.Center);
                                    __builder7.AddComponentParameter(29, "Justify", Justify.Center);
                                    __builder7.AddAttribute(30, "ChildContent", (RenderFragment)(__builder8 =>
                                    {
                                        __builder8.OpenComponent<AnimatedIcon>(31);
                                        // Relies on OnInitialized having already assigned the
                                        // config.
                                        __builder8.AddComponentParameter(32, "Config", _errorIcon);
                                        __builder8.CloseComponent();
                                    }));
                                    __builder7.CloseComponent();
                                }));
                                __builder6.CloseComponent();
                                __builder6.AddMarkupContent(33, "\r\n                        ");
                                __builder6.OpenComponent<MudItem>(34);
                                __builder6.AddComponentParameter(35, "xs", 12);
                                __builder6.AddComponentParameter(36, "md", 8);
                                __builder6.AddAttribute(37, "ChildContent", (RenderFragment)(__builder7 =>
                                {
                                    __builder7.OpenComponent<MudStack>(38);
                                    // The text column stacks the heading and subtitle with wider
                                    // spacing than the default stack.
                                    __builder7.AddComponentParameter(39, "Spacing", 8);
                                    __builder7.AddAttribute(40, "ChildContent", (RenderFragment)(__builder8 =>
                                    {
                                        __builder8.OpenComponent<MudText>(41);
                                        __builder8.AddComponentParameter(42, "Typo", Typo.h1);
                                        __builder8.AddAttribute(43, "ChildContent", (RenderFragment)(__builder9 =>
                                        {
                                            __builder9.AddContent(44, "404");
                                        }));
                                        __builder8.CloseComponent();
                                        __builder8.AddMarkupContent(45, "\r\n                                ");
                                        __builder8.OpenComponent<MudText>(46);
                                        __builder8.AddComponentParameter(47, "Typo", Typo.subtitle1);
                                        __builder8.AddAttribute(48, "ChildContent", (RenderFragment)(__builder9 =>
                                        {
                                            // Added as markup, not plain text, so the br tag
                                            // renders as a line break instead of literal
                                            // characters.
                                            __builder9.AddMarkupContent(49, "Mist, da ist wohl etwas schief gegangen 😯<br>Bitte versuche es erneut oder wende dich an unseren Support.");
                                        }));
                                        __builder8.CloseComponent();
                                    }));
                                    __builder7.CloseComponent();
                                }));
                                __builder6.CloseComponent();
                            }));
                            __builder5.CloseComponent();
                        }));
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                }));
                __builder2.CloseComponent();
            }));
            __builder.CloseComponent();
        }

        /// <summary>
        /// Called once, before the first render, after injection has populated ThemeService.
        /// </summary>
        protected override void OnInitialized()
        {
            // Palette colours are read once here, so a later theme change leaves the icon with the
            // colours it had at initialization. The icon animates on click.
            _errorIcon = new()
            {
                Source = "wired-outline-619-fried-egg",
                PrimaryColor = ThemeService.CurrentPalette.Dark.Value,
                SecondaryColor = ThemeService.CurrentPalette.Warning.Value,
                Trigger = AnimationTrigger.Click,
                LoopDelay = 4000,
                Size = "200px"
            };
        }
    }
}
