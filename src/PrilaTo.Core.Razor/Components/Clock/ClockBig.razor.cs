/*
 * Shows the local date and time on one line inside a small element, refreshed by a one-second
 * timer. OnInitialized fills the date and time strings before the first render, then starts a
 * System.Timers.Timer. Its Elapsed handler recomputes both strings and asks for a re-render
 * through InvokeAsync, because the event runs outside the renderer's context. Dispose stops and
 * releases the timer so it no longer touches the component.
 */
namespace PrilaTo.Core.Razor.Components.Clock;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

public class ClockBig : ComponentBase, IDisposable
{
    /// <summary>
    /// Null until OnInitialized runs, which is why Dispose checks for null.
    /// </summary>
    private System.Timers.Timer? _timer;

    [Parameter]
    public string Class { get; set; } = string.Empty;

    [Parameter]
    public MudBlazor.Typo Typo { get; set; } = MudBlazor.Typo.body1;

    [Parameter]
    public MudBlazor.AlignItems AlignItems { get; set; } = MudBlazor.AlignItems.Start;

    [Parameter]
    public int Spacing { get; set; } = 2;

    /// <summary>
    /// These hold the latest formatted values, which the render tree reads. They are written only
    /// by UpdateTime and UpdateDate.
    /// </summary>
    private string _time = string.Empty;
    private string _date = string.Empty;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "text-clock");
        builder.OpenComponent<MudStack>(2);
        builder.AddComponentParameter(3, "Row", true);
        builder.AddComponentParameter(4, "AlignItems", AlignItems);
        builder.AddComponentParameter(5, "Justify", MudBlazor.Justify.Center);
        // The caller's Class goes first; an empty Class gives " wfull mt-n1".
        builder.AddComponentParameter(6, "Class", Class + " wfull mt-n1");
        builder.AddComponentParameter(7, "Spacing", Spacing);
        builder.AddAttribute(8, "ChildContent", new RenderFragment(stackBuilder =>
        {
            stackBuilder.OpenComponent<MudText>(9);
            stackBuilder.AddComponentParameter(10, "Style", "text-wrap:nowrap;");
            stackBuilder.AddComponentParameter(11, "Typo", Typo);
            stackBuilder.AddAttribute(12, "ChildContent", new RenderFragment(textBuilder =>
            {
                textBuilder.OpenElement(13, "small");
                textBuilder.AddContent(14, _date);
                textBuilder.AddContent(15, " ");
                textBuilder.AddContent(16, _time);
                textBuilder.CloseElement();
            }));
            stackBuilder.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();
    }

    protected override void OnInitialized()
    {
        UpdateTime();
        UpdateDate();

        // The interval is 1000 ms while the display shows minutes only, so a minute change appears
        // within about a second.
        _timer = new System.Timers.Timer(1000);
        _timer.Elapsed += delegate(object? sender, System.Timers.ElapsedEventArgs args)
        {
            UpdateTime();
            UpdateDate();
            // Elapsed fires on a thread-pool thread, so StateHasChanged is dispatched to the
            // renderer rather than called directly.
            InvokeAsync(StateHasChanged);
        };
        _timer.Start();
    }

    /// <summary>
    /// "HH:mm" is a 24-hour clock with two-digit hours and minutes.
    /// </summary>
    private void UpdateTime() => _time = DateTime.Now.ToString("HH:mm");
    /// <summary>
    /// Gives an abbreviated day name from the current culture, then a two-digit day and month and a
    /// four-digit year, joined by literal dots.
    /// </summary>
    private void UpdateDate() => _date = DateTime.Now.ToString("ddd dd.MM.yyyy");

    public void Dispose()
    {
        if (_timer is not null)
        {
            _timer.Stop();
            _timer.Dispose();
        }
    }
}
