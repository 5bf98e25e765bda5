/*
 * Shows four check results as a horizontal MudTimeline in fixed order: Easyjob client, SQL
 * database, network share and WebApp. Their dots are numbered 1 to 4. Each SystemCheckItem takes
 * its TestState straight from the injected SystemCheckService each time this component renders, so
 * what is shown is only as current as the last render. OnInitialized attaches a handler to the
 * service's SystemCheckChanged event, and that handler calls StateHasChanged, which re-reads all
 * four states. Dispose detaches the same handler so the service no longer holds a reference to a
 * removed component.
 */
using Microsoft.AspNetCore.Components;
using PrilaTo.SelvaVel.Razor.Services;

namespace PrilaTo.SelvaVel.Razor.Systemcheck;

/// <summary>
/// Timeline for SystemCheck.
/// </summary>
public class SystemCheckTimeline : ComponentBase, IDisposable
{
    /// <summary>
    /// Gets or sets the systemcheck service.
    /// </summary>
    [Inject]
    private SystemCheckService SystemCheckService { get; set; } = null!;

    /// <summary>
    /// Sequence numbers run from 0 to 50 in source order and must stay unique and unchanged between
    /// renders, because the renderer diffs frames by them. When inserting an item, give it new
    /// numbers rather than shifting the existing ones.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "system-check  mud-height-full");
        __builder.OpenComponent<MudBlazor.MudStack>(2);
        __builder.AddComponentParameter(3, "Spacing", 8);
        __builder.AddComponentParameter(4, "AlignItems", MudBlazor.AlignItems.Center);
        __builder.AddComponentParameter(5, "Class", "my-4");
        __builder.AddAttribute(6, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) =>
        {
            __builder2.OpenComponent<MudBlazor.MudTimeline>(7);
            __builder2.AddComponentParameter(8, "TimelineOrientation", MudBlazor.TimelineOrientation.Horizontal);
            __builder2.AddComponentParameter(9, "TimelinePosition", MudBlazor.TimelinePosition.Start);
            // The dot labels "1" to "4" come from each item's TextDot. The order of the four
            // blocks below is the order shown from the start of the timeline.
            __builder2.AddComponentParameter(10, "Modifiers", true);
            __builder2.AddAttribute(11, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder3) =>
            {
                __builder3.OpenComponent<Systemcheck.Components.SystemCheckItem>(12);
                // The state is read at render time and is not stored here. A change in the service
                // shows up only after the next render, which SystemCheckChanged triggers.
                __builder3.AddComponentParameter(13, "TestState", SystemCheckService.EasyjobState);
                __builder3.AddComponentParameter(14, "Icon", "material-symbols-outlined/computer");
                __builder3.AddComponentParameter(15, "TextDot", "1");
                __builder3.AddAttribute(16, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) =>
                {
                    __builder4.OpenComponent<MudBlazor.MudText>(17);
                    __builder4.AddComponentParameter(18, "Typo", MudBlazor.Typo.subtitle1);
                    __builder4.AddAttribute(19, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder5) =>
                    {
                        // AddMarkupContent inserts the label, together with its line breaks and
                        // indentation, as raw markup without HTML encoding.
                        __builder5.AddMarkupContent(20, "\r\n                    Easyjob Client\r\n                ");
                    }));
                    __builder4.CloseComponent();
                }));
                __builder3.CloseComponent();
                // Whitespace between items takes its own sequence number, which is why the next
                // item starts at 22 rather than 21.
                __builder3.AddMarkupContent(21, "\r\n\r\n            ");
                __builder3.OpenComponent<Systemcheck.Components.SystemCheckItem>(22);
                __builder3.AddComponentParameter(23, "TestState", SystemCheckService.DbState);
                __builder3.AddComponentParameter(24, "Icon", "material-symbols-rounded/database");
                __builder3.AddComponentParameter(25, "TextDot", "2");
                __builder3.AddAttribute(26, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) =>
                {
                    __builder4.OpenComponent<MudBlazor.MudText>(27);
                    __builder4.AddComponentParameter(28, "Typo", MudBlazor.Typo.subtitle1);
                    __builder4.AddAttribute(29, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder5) =>
                    {
                        __builder5.AddMarkupContent(30, "\r\n                    SQL-Datenbank\r\n                ");
                    }));
                    __builder4.CloseComponent();
                }));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(31, "\r\n\r\n            ");
                __builder3.OpenComponent<Systemcheck.Components.SystemCheckItem>(32);
                // The share check follows the same pattern with its own state and icon. Adding a
                // fifth check means adding a block like this one that reads a state property from
                // the service.
                __builder3.AddComponentParameter(33, "TestState", SystemCheckService.ShareState);
                __builder3.AddComponentParameter(34, "Icon", "material-symbols-rounded/folder_shared");
                __builder3.AddComponentParameter(35, "TextDot", "3");
                __builder3.AddAttribute(36, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) =>
                {
                    __builder4.OpenComponent<MudBlazor.MudText>(37);
                    __builder4.AddComponentParameter(38, "Typo", MudBlazor.Typo.subtitle1);
                    __builder4.AddAttribute(39, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder5) =>
                    {
                        __builder5.AddMarkupContent(40, "\r\n                    Netzwerkfreigabe\r\n                ");
                    }));
                    __builder4.CloseComponent();
                }));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(41, "\r\n\r\n            ");
                __builder3.OpenComponent<Systemcheck.Components.SystemCheckItem>(42);
                __builder3.AddComponentParameter(43, "TestState", SystemCheckService.WebAppState);
                __builder3.AddComponentParameter(44, "Icon", "material-symbols-rounded/api");
                __builder3.AddComponentParameter(45, "TextDot", "4");
                __builder3.AddAttribute(46, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) =>
                {
                    __builder4.OpenComponent<MudBlazor.MudText>(47);
                    __builder4.AddComponentParameter(48, "Typo", MudBlazor.Typo.subtitle1);
                    __builder4.AddAttribute(49, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder5) =>
                    {
                        __builder5.AddMarkupContent(50, "\r\n                    Easyjob WebApp\r\n                ");
                    }));
                    __builder4.CloseComponent();
                }));
                __builder3.CloseComponent();
            }));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
        __builder.CloseElement();
    }

    /// <summary>
    /// Subscribes once when the component starts, so every change raised by the service makes this
    /// timeline re-render; Dispose unsubscribes.
    /// </summary>
    protected override void OnInitialized()
    {
        SystemCheckService.SystemCheckChanged += SystemCheckChanged;
    }

    public void Dispose()
    {
        // Removing a method group works because it builds a delegate equal to the one added in
        // OnInitialized, with the same target and method. Without this, each disposed timeline
        // would still be re-rendered when the event fires.
        SystemCheckService.SystemCheckChanged -= SystemCheckChanged;
    }

    /// <summary>
    /// Sender and arguments are ignored. Any change raised by the service re-renders the whole
    /// timeline, so all four items pick up their current states together.
    /// </summary>
    private void SystemCheckChanged(object? sender, EventArgs args)
    {
        StateHasChanged();
    }
}
