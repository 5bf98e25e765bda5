/*
 * Shows an error alert in text style with no icon. Its body is a horizontal row made of the
 * caller's child content followed by a small, outlined restart button inside a tooltip. Clicking
 * the button runs CheckSystemAsync on the injected system check service. Because the callback is
 * created with this component as its receiver, the alert re-renders after the call and again when
 * the returned task completes.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using PrilaTo.SelvaVel.Razor.Services;
using MudBlazor;

namespace PrilaTo.SelvaVel.Razor.Pages.Home.Components;

public class SystemCheckErrorAlert : ComponentBase
{
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<MudBlazor.MudAlert>(0);
        __builder.AddComponentParameter(1, "Severity", MudBlazor.Severity.Error);
        __builder.AddComponentParameter(2, "Variant", MudBlazor.Variant.Text);
        __builder.AddComponentParameter(3, "NoIcon", true);
        __builder.AddAttribute(4, "ChildContent", (RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) => {
            __builder2.OpenComponent<MudBlazor.MudStack>(5);
            // Row lays out the child content and the button side by side, and centre alignment
            // lines the small button up vertically with the text.
            __builder2.AddComponentParameter(6, "Row", true);
            __builder2.AddComponentParameter(7, "AlignItems", MudBlazor.AlignItems.Center);
            __builder2.AddAttribute(8, "ChildContent", (RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder3) => {
                // When the caller supplies no child content, the fragment is null and nothing is
                // added, leaving only the restart button in the row.
                __builder3.AddContent(9, ChildContent);
                __builder3.AddMarkupContent(10, "\r\n        ");
                __builder3.OpenComponent<MudBlazor.MudTooltip>(11);
                __builder3.AddComponentParameter(12, "Text", "Systemcheck erneut starten");
                __builder3.AddAttribute(13, "ChildContent", (RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) => {
                    __builder4.OpenComponent<MudBlazor.MudIconButton>(14);
                    __builder4.AddComponentParameter(15, "Icon", "material-symbols-outlined/restart_alt");
                    __builder4.AddComponentParameter(16, "Variant", MudBlazor.Variant.Outlined);
                    __builder4.AddComponentParameter(17, "Size", MudBlazor.Size.Small);
                    __builder4.AddComponentParameter(18, "Color", MudBlazor.Color.Error);
                    // Passing this as the receiver makes the framework await the handler and then
                    // call StateHasChanged on this component, not on the page that hosts it.
                    __builder4.AddComponentParameter(19, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, SystemCheckService.CheckSystemAsync));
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
    /// The name ChildContent binds whatever markup the caller writes between the component's tags
    /// to this parameter.
    /// </summary>
    [global::Microsoft.AspNetCore.Components.ParameterAttribute] public RenderFragment ChildContent { get; set; }
    [global::Microsoft.AspNetCore.Components.InjectAttribute] private PrilaTo.SelvaVel.Razor.Services.SystemCheckService SystemCheckService { get; set; } = default!;
}
