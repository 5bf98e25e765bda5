/*
 * Renders a lord-icon element from an AnimatedIconConfig and drives it through JavaScript interop,
 * always addressing the element by its captured reference. After the first render it calls the JS
 * "initialize" function with the element and a DotNetObjectReference to this component, and the JS
 * side then calls back into OnIconReady and OnIconComplete. OnIconReady applies speed, direction
 * and loop, raises OnReady and registers the complete listener. Each completion raises OnComplete,
 * runs at most one action queued by OnNextComplete or OnNextCompleteAndOnDelay, and with a
 * positive LoopDelay pauses and replays. The playback and query methods each forward to the
 * camel-cased JS function of the same name.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace PrilaTo.Core.Razor.Animations;

public class AnimatedIcon : ComponentBase, IDisposable
{
    [Inject] IJSRuntime? JsRuntime { get; set; }
    private ElementReference _icon;
    /// <summary>
    /// Handed to JS so it can invoke the JSInvokable methods below; created in OnInitialized and
    /// released in Dispose.
    /// </summary>
    private DotNetObjectReference<AnimatedIcon>? _instance;
    /// <summary>
    /// Both flags false means nothing is queued; OnNextComplete sets only this one, while
    /// OnNextCompleteAndOnDelay sets both.
    /// </summary>
    private bool _waitingForComplete = false;
    private bool _waitingForDelay = false;
    /// <summary>
    /// Milliseconds, as passed to Task.Delay.
    /// </summary>
    private int _delay;
    private Action? _nextCompleteAction;
    private Action? _delayAction;
    [Parameter] public AnimatedIconConfig? Config { get; set; }
    [Parameter] public EventCallback OnReady { get; set; }
    [Parameter] public EventCallback OnComplete { get; set; }
    [Parameter] public EventCallback OnRefresh { get; set; }
    [Parameter] public EventCallback OnFrame { get; set; }
    [Parameter] public string? Class { get; set; }
    [Parameter] public string? Style { get; set; }
    [Parameter] public EventCallback OnClick { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // With no Config nothing renders, so no element reference is captured.
        if (Config == null) return;

        builder.OpenElement(0, "lord-icon");
        // For example, with the default Path and Source "check", src becomes
        // "_content/PrilaTo.Core.Razor/animations/check.json".
        builder.AddAttribute(1, "src", $"{Config.Path}/{Config.Source}.json");
        builder.AddAttribute(2, "trigger", Config.Trigger.ToAttributeValue());
        // For example, PrimaryColor "#fff" and SecondaryColor "#000" give
        // "primary:#fff,secondary:#000".
        builder.AddAttribute(3, "colors", $"primary:{Config.PrimaryColor},secondary:{Config.SecondaryColor}");
        builder.AddAttribute(4, "stroke", Config.Stroke.ToAttributeValue());
        builder.AddAttribute(5, "target", Config.Target);
        builder.AddAttribute(6, "state", Config.State);
        builder.AddAttribute(7, "loading", Config.Loading.ToAttributeValue());
        builder.AddAttribute(8, "icon", Config.IconName);
        // The Style parameter comes first and Config.Style last, so in inline CSS a later
        // declaration wins: Config.Style can override the width and height set from Size.
        builder.AddAttribute(9, "style",
            $"{Style};  width: {Config.Size}; height: {Config.Size}; " +
            $"--lord-icon-primary: {Config.PrimaryColor}; --lord-icon-secondary: {Config.SecondaryColor}; {Config.Style}");
        builder.AddAttribute(10, "class", $"animated-icon {Config.Class} {Class}");
        // The callback uses this component as receiver, so a click runs OnClick in this
        // component's context.
        builder.AddAttribute(11, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClick));
        // _icon is only filled in after a render, which is why JS is first called from
        // OnAfterRenderAsync.
        builder.AddElementReferenceCapture(12, value => _icon = value);
        builder.CloseElement();
    }

    /// <summary>
    /// Reinitializes the JS side with the same element and callback handle, then requests a
    /// re-render so changed Config values reach the attributes.
    /// </summary>
    public async Task ConfigChanged()
    {
        await JsRuntime.InvokeVoidAsync("initialize", _icon ,_instance);
        StateHasChanged();
    }

    protected override void OnInitialized()
    {
        // Created before first render so the JavaScript side can call back into this instance;
        // released in Dispose.
        _instance = DotNetObjectReference.Create(this);
    }

    public void Dispose()
    {
        _instance?.Dispose();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            await JsRuntime.InvokeVoidAsync("initialize", _icon , _instance);
        }
    }
    
    /// <summary>
    /// JS calls this when the icon is ready. Playback settings are applied before OnReady, so
    /// handlers see them. The complete listener is added last, so OnIconComplete can only follow
    /// readiness.
    /// </summary>
    [JSInvokable]
    public async Task OnIconReady()
    {
        // Set speed, direction and loop once the icon is ready
        await SetSpeed(Config.Speed);
        await SetDirection(Config.Direction);
        await SetLoop(Config.Loop);
        
        // Trigger on Ready callback
        await OnReady.InvokeAsync();
        
        // Add in the complete event listener
        await JsRuntime.InvokeVoidAsync("addCompleteEventListener", _icon , _instance);
    }
    
    [JSInvokable]
    public async Task OnIconComplete()
    {
        // Trigger on complete callback
        await OnComplete.InvokeAsync();
        
        // Call the next complete action if one has been set
        if (_waitingForComplete && !_waitingForDelay)
        {
            _waitingForComplete = false;
            _nextCompleteAction?.Invoke();
        } 
        // If we're waiting for a completed action and a delay action
        else if (_waitingForComplete && _waitingForDelay)
        {
            // First, call the complete action
            _waitingForComplete = false;
            _waitingForDelay = false;
            _nextCompleteAction?.Invoke();
            
            // Then wait for the set duration and trigger the Delay action
            await Task.Run(async () =>
            {
                // Wait for duration set
                await Task.Delay(_delay);
            
                // InvokeAsync runs the delay action on the component's dispatcher rather than on
                // the thread-pool thread.
                await InvokeAsync(() =>
                {
                    // Call the delay action
                    _delayAction?.Invoke();
                });
            });
        }
        
        // A positive LoopDelay pauses at each completion and plays again after that many
        // milliseconds. The value is checked again before playing, so clearing it meanwhile leaves
        // the icon paused.
        if (Config.LoopDelay > 0)
        {
            await Pause();
            await Task.Run(async () =>
            {
                // Wait for set duration
                await Task.Delay(Config.LoopDelay);
            
                await InvokeAsync(async () =>
                {
                    // Skip if the loop delay has been cleared in the meantime
                    if (Config.LoopDelay > 0)
                    {
                        await Play();
                    }
                });
            });
        }
    }
    
    // Adds an action to execute on the next complete event triggering 
    public void OnNextComplete(Action action)
    {
        // While an action is pending, a new registration is ignored rather than queued or swapped
        // in.
        if (_waitingForComplete || _waitingForDelay) return;
        
        _nextCompleteAction = action;
        _waitingForComplete = true;
    }
    
    // Waits for the next completion and then calls the completion action
    // Alongside that, after a delay, call the delay action (once and only once)
    public void OnNextCompleteAndOnDelay(int delay,Action completeAction, Action delayAction)
    {
        // The same guard applies here: any pending action, either kind, blocks this registration.
        if (_waitingForComplete || _waitingForDelay) return;
        
        _nextCompleteAction = completeAction;
        _delayAction = delayAction;
        _delay = delay;
        _waitingForComplete = true;
        _waitingForDelay = true;
    }
    
    public async Task Play()
    {
        await JsRuntime.InvokeVoidAsync("play", _icon);
    }

    public async Task PlayFromBeginning()
    {
        await JsRuntime.InvokeVoidAsync("playFromBeginning", _icon);
    }

    public async Task Pause()
    {
        await JsRuntime.InvokeVoidAsync("pause", _icon);
    }

    public async Task Stop()
    {
        await JsRuntime.InvokeVoidAsync("stop", _icon);
    }

    public async Task GoToFrame(int frame)
    {
        await JsRuntime.InvokeVoidAsync("goToFrame", _icon, frame);
    }

    public async Task GoToFirstFrame()
    {
        await JsRuntime.InvokeVoidAsync("goToFirstFrame", _icon);
    }

    public async Task GoToLastFrame()
    {
        await JsRuntime.InvokeVoidAsync("goToLastFrame", _icon);
    }

    public async Task SetSpeed(float speed)
    {
        await JsRuntime.InvokeVoidAsync("setSpeed", _icon, speed);
    }

    public async Task<float> GetSpeed()
    {
        return await JsRuntime.InvokeAsync<float>("getSpeed", _icon);
    }

    public async Task SetDirection(int direction)
    {
        await JsRuntime.InvokeVoidAsync("setDirection", _icon, direction);
    }

    public async Task<int> GetDirection()
    {
        return await JsRuntime.InvokeAsync<int>("getDirection", _icon);
    }

    public async Task SetFrame(int frame)
    {
        await JsRuntime.InvokeVoidAsync("setFrame", _icon, frame);
    }

    public async Task<int> GetFrame()
    {
        return await JsRuntime.InvokeAsync<int>("getFrame", _icon);
    }

    public async Task SetLoop(bool loop)
    {
        await JsRuntime.InvokeVoidAsync("setLoop", _icon, loop);
    }

    public async Task<bool> GetLoop()
    {
        return await JsRuntime.InvokeAsync<bool>("getLoop", _icon);
    }

    public async Task SetStroke(StrokeThickness stroke)
    {
        await JsRuntime.InvokeVoidAsync("setStroke", _icon, stroke.ToAttributeValue());
    }

    public async Task SetColors(string colors)
    {
        await JsRuntime.InvokeVoidAsync("setColors", _icon, colors);
    }

    public async Task SetState(string state)
    {
        await JsRuntime.InvokeVoidAsync("setState", _icon, state);
    }

    public async Task SetTarget(string target)
    {
        await JsRuntime.InvokeVoidAsync("setTarget", _icon, target);
    }

    public async Task<bool> IsReady()
    {
        return await JsRuntime.InvokeAsync<bool>("isReady", _icon);
    }

    public async Task<bool> IsPlaying()
    {
        return await JsRuntime.InvokeAsync<bool>("isPlaying", _icon);
    }

    public async Task<string[]> GetStates()
    {
        return await JsRuntime.InvokeAsync<string[]>("getStates", _icon);
    }

    public async Task<int> GetFrames()
    {
        return await JsRuntime.InvokeAsync<int>("getFrames", _icon);
    }

    public async Task<float> GetDuration()
    {
        return await JsRuntime.InvokeAsync<float>("getDuration", _icon);
    }
}
