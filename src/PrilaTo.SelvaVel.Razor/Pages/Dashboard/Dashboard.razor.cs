/*
 * Renders the page at /dashboard: a heading block that greets the logged-in user by display name,
 * followed by two full-width paper panels that each host one info component. When it is
 * initialized, the page subscribes to the cloud customer service's change event, and it calls
 * StateHasChanged on each notification so the tree is rebuilt. Dispose removes that same handler,
 * so the subscription lasts exactly as long as the component instance.
 */
using Microsoft.AspNetCore.Components;
using PrilaTo.Core.Razor.Services;
using PrilaTo.SelvaVel.Razor.Services;

namespace PrilaTo.SelvaVel.Razor.Pages.Dashboard;

/// <summary>
/// The route makes the component a navigable page; without it the class could only be used as a
/// child component.
/// </summary>
[Route("/dashboard")]
public class Dashboard : ComponentBase, IDisposable
{
    /// <summary>
    /// The integer first argument of each call is a sequence number that Blazor's diff uses to pair
    /// frames between renders. Each call site needs its own constant, rising in code order. Every
    /// Open call must be matched by a Close of the same kind, in reverse order of opening.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<MudBlazor.MudContainer>(0);
        // MaxWidth.Large caps the container width, so on wide screens the grid stays centred
        // instead of stretching across the window.
        __builder.AddComponentParameter(1, "MaxWidth", MudBlazor.MaxWidth.Large);
        __builder.AddAttribute(2, "ChildContent", (RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) => {
            __builder2.OpenComponent<MudBlazor.MudGrid>(3);
            __builder2.AddComponentParameter(4, "Spacing", 8);
            __builder2.AddAttribute(5, "ChildContent", (RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder3) => {
                __builder3.OpenComponent<MudBlazor.MudItem>(6);
                // xs 12 spans all twelve grid columns at every breakpoint, so the heading block
                // and both panels each take a full row and stack vertically.
                __builder3.AddComponentParameter(7, "xs", 12);
                __builder3.AddAttribute(8, "ChildContent", (RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) => {
                    __builder4.OpenElement(9, "div");
                    __builder4.AddAttribute(10, "b-ob69nbpia5");
                    __builder4.OpenComponent<MudBlazor.MudText>(11);
                    __builder4.AddComponentParameter(12, "Typo", MudBlazor.Typo.h1);
                    __builder4.AddComponentParameter(13, "Class", "glow");
                    __builder4.AddAttribute(14, "ChildContent", (RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder5) => {
                        __builder5.AddContent(15, "Dashboard");
                    }
                    ));
                    __builder4.CloseComponent();
                    // Whitespace text between the two MudText components keeps the same spacing
                    // that inline layout would show from the markup's line break.
                    __builder4.AddMarkupContent(16, "\r\n                ");
                    __builder4.OpenComponent<MudBlazor.MudText>(17);
                    __builder4.AddComponentParameter(18, "Typo", MudBlazor.Typo.body1);
                    __builder4.AddAttribute(19, "ChildContent", (RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder5) => {
                        __builder5.AddContent(20, "Willkommen im SolviVik Installer Dashboard, ");
                        __builder5.OpenElement(21, "strong");
                        __builder5.AddAttribute(22, "b-ob69nbpia5");
                        // The null-conditional means that, while no user is logged in, the content
                        // is null and the strong element renders empty rather than throwing; a
                        // re-render is needed for the name to appear later.
                        __builder5.AddContent(23, LoginService.LoggedInUser?.DisplayName);
                        __builder5.CloseElement();
                    }
                    ));
                    __builder4.CloseComponent();
                    __builder4.CloseElement();
                }
                ));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(24, "\r\n\r\n        ");
                __builder3.OpenComponent<MudBlazor.MudItem>(25);
                __builder3.AddComponentParameter(26, "xs", 12);
                __builder3.AddAttribute(27, "ChildContent", (RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) => {
                    __builder4.OpenComponent<MudBlazor.MudPaper>(28);
                    __builder4.AddComponentParameter(29, "Class", "pa-8");
                    __builder4.AddComponentParameter(30, "Elevation", 1);
                    __builder4.AddAttribute(31, "ChildContent", (RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder5) => {
                        // This info component takes no parameters, so nothing is set between open
                        // and close.
                        __builder5.OpenComponent<PrilaTo.SelvaVel.Razor.Pages.Dashboard.Components.CloudInfo>(32);
                        __builder5.CloseComponent();
                    }
                    ));
                    __builder4.CloseComponent();
                }
                ));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(33, "\r\n\r\n\r\n        ");
                __builder3.OpenComponent<MudBlazor.MudItem>(34);
                __builder3.AddComponentParameter(35, "xs", 12);
                __builder3.AddAttribute(36, "ChildContent", (RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) => {
                    __builder4.OpenComponent<MudBlazor.MudPaper>(37);
                    __builder4.AddComponentParameter(38, "Class", "pa-8");
                    __builder4.AddComponentParameter(39, "Elevation", 1);
                    __builder4.AddAttribute(40, "ChildContent", (RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder5) => {
                        // Second info panel, built the same way as the first: a padded paper at
                        // elevation 1 around a component with no parameters.
                        __builder5.OpenComponent<PrilaTo.SelvaVel.Razor.Pages.Dashboard.Components.EasyjobInfo>(41);
                        __builder5.CloseComponent();
                    }
                    ));
                    __builder4.CloseComponent();
                }
                ));
                __builder3.CloseComponent();
            }
            ));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
    }
    /// <summary>
    /// The default! initialiser only silences nullable warnings; the framework assigns the injected
    /// service before OnInitialized runs.
    /// </summary>
    [global::Microsoft.AspNetCore.Components.InjectAttribute] private PrilaTo.SelvaVel.Razor.Services.InstallService InstallService { get; set; } = default!;
    [global::Microsoft.AspNetCore.Components.InjectAttribute] private PrilaTo.SelvaVel.Razor.Services.LoginService LoginService { get; set; } = default!;
    [global::Microsoft.AspNetCore.Components.InjectAttribute] private PrilaTo.SelvaVel.Razor.Services.CloudCustomerService CloudCustomerService { get; set; } = default!;
    [global::Microsoft.AspNetCore.Components.InjectAttribute] private ThemeService ThemeService { get; set; } = default!;
    [global::Microsoft.AspNetCore.Components.InjectAttribute] private PrilaTo.Core.Razor.Services.ApplicationService ApplicationService { get; set; } = default!;

    /// <summary>
    /// Subscribing here rather than in the constructor guarantees that the injected
    /// CloudCustomerService is already set.
    /// </summary>
    protected override void OnInitialized()
    {
        // Removed again in Dispose, so the service keeps no page that was left.
        CloudCustomerService.OnCloudCustomerChanged += OnCloudCustomerChanged;
    }

    /// <summary>
    /// The sender and arguments are ignored; every notification simply queues a re-render, so
    /// values such as the greeting are read again from the services.
    /// </summary>
    private void OnCloudCustomerChanged(object? s, EventArgs args) => StateHasChanged();

    /// <summary>
    /// Called by the framework when the component leaves the render tree.
    /// </summary>
    public void Dispose()
    {
        // Removal works because the method group creates a delegate equal to the one that was
        // added; the handler is bound to this instance.
        CloudCustomerService.OnCloudCustomerChanged -= OnCloudCustomerChanged;
    }
}
