/*
 * Shows the local time above the date in two MudText elements, each with its own typography,
 * refreshed by a one-second timer. OnInitialized fills both strings before the first render, then
 * starts a System.Timers.Timer. Its Elapsed handler recomputes them and requests a re-render
 * through InvokeAsync, since the event does not run on the renderer's context. Dispose stops and
 * releases the timer.
 */
namespace PrilaTo.Core.Razor.Components.Clock;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

public class TextClock : ComponentBase, IDisposable
{
    /// <summary>
    /// Null until OnInitialized creates it; Dispose tolerates a component that never initialised.
    /// </summary>
    private System.Timers.Timer? _timer;

    [Parameter]
    public string Class { get; set; } = string.Empty;

    /// <summary>
    /// Defaults to 0, so time and date sit with no MudStack gap unless the caller sets one.
    /// </summary>
    [Parameter]
    public int Spacing { get; set; }

    [Parameter]
    public MudBlazor.Typo TypoTime { get; set; } = MudBlazor.Typo.h4;

    [Parameter]
    public MudBlazor.Typo TypoDate { get; set; } = MudBlazor.Typo.body1;

    [Parameter]
    public MudBlazor.AlignItems AlignItems { get; set; } = MudBlazor.AlignItems.Start;

    private string _time = string.Empty;
    private string _date = string.Empty;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "text-clock");
        builder.OpenComponent<MudStack>(2);
        builder.AddComponentParameter(3, "AlignItems", AlignItems);
        builder.AddComponentParameter(4, "Class", Class);
        builder.AddComponentParameter(5, "Spacing", Spacing);
        builder.AddAttribute(6, "ChildContent", new RenderFragment(stackBuilder =>
        {
            stackBuilder.OpenComponent<MudText>(7);
            stackBuilder.AddComponentParameter(8, "Typo", TypoTime);
            stackBuilder.AddAttribute(9, "ChildContent", new RenderFragment(timeBuilder =>
            {
                timeBuilder.AddContent(10, _time);
            }));
            stackBuilder.CloseComponent();
            // Adds literal whitespace markup between the time and date texts.
            stackBuilder.AddMarkupContent(11, "\r\n        ");
            stackBuilder.OpenComponent<MudText>(12);
            stackBuilder.AddComponentParameter(13, "Typo", TypoDate);
            stackBuilder.AddAttribute(14, "ChildContent", new RenderFragment(dateBuilder =>
            {
                dateBuilder.AddContent(15, _date);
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

        // The interval is one second; with minute resolution, a new minute shows within about a
        // second.
        _timer = new System.Timers.Timer(1000);
        _timer.Elapsed += delegate(object? sender, System.Timers.ElapsedEventArgs args)
        {
            UpdateTime();
            UpdateDate();
            // Marshals the re-render onto the renderer, because the timer thread must not call
            // StateHasChanged directly.
            InvokeAsync(StateHasChanged);
        };
        _timer.Start();
    }

    /// <summary>
    /// A 24-hour clock with two-digit hours and minutes.
    /// </summary>
    private void UpdateTime() => _time = DateTime.Now.ToString("HH:mm");
    /// <summary>
    /// An abbreviated culture-dependent day name, then day, month and four-digit year separated by
    /// literal dots.
    /// </summary>
    private void UpdateDate() => _date = DateTime.Now.ToString("ddd dd.MM.yyyy");

    /// <summary>
    /// Stops the timer before disposing it so no further Elapsed events request renders.
    /// </summary>
    public void Dispose()
    {
        if (_timer is not null)
        {
            _timer.Stop();
            _timer.Dispose();
        }
    }
}
