using System.Diagnostics.CodeAnalysis;
using Microsoft.AspNetCore.Components;

namespace PrilaTo.Core.Razor.Animations;

/// <summary>
/// Wraps an icon with a two-stage finish: the current animation ends, then a replacement animation
/// plays before the callback fires.
/// </summary>
[SuppressMessage("ReSharper", "ConditionIsAlwaysTrueOrFalse")]
public class FinishSequence : ComponentBase, IDisposable
    {
        private AnimatedIcon? _icon;
        [Parameter] public string? Source { get; set; }
        [Parameter] public AnimationTrigger Trigger { get; set; }
        [Parameter] public string? PrimaryColor { get; set; }
        [Parameter] public string? SecondaryColor { get; set; }
        [Parameter] public int LoopDelay { get; set; }
        [Parameter] public int Size { get; set; }
        [Parameter] public string? State { get; set; }
        [Parameter] public StrokeThickness Stroke { get; set; }
        [Parameter] public string? Style { get; set; }
        [Parameter] public string? Class { get; set; }
        [Parameter] public string? Target { get; set; }
        [Parameter] public LoadingMethod Loading { get; set; }
        [Parameter] public string? IconName { get; set; }

        private System.Threading.Timer? _timer;
        
        [Parameter] public EventCallback OnFinished { get; set; }
        
        

        /// <summary>
        /// These two flags route each complete event to exactly one stage; at most one of them is
        /// true at a time.
        /// </summary>
        private bool _waitingForBaseAnimationComplete = false;
        private bool _waitingForFinishedComplete = false;

        // Set by Finish: a parent that passes its loop delay again starts no new loop.
        private bool _finishing = false;
    

        // Properties which hold the new settings for the icon, after the finish animation/call completes
        private string? _finishSource;
        private Action? _finishAction;
        private int _finishDelay;
        private string? _finishState;
        private string? _finishPrimaryColor;
        private string? _finishSecondaryColor;
        private AnimationTrigger _finishTrigger;

        protected override async Task OnParametersSetAsync()
        {
            // if loop delay is set, need a timer  
            if (LoopDelay > 0 && !_finishing)
            {
                _timer?.Dispose();
                // Replaces any earlier timer so parameter changes never leave two timers replaying
                // the icon; the first tick fires immediately.
                _timer = new System.Threading.Timer(TimerCallback, null, TimeSpan.Zero, TimeSpan.FromMilliseconds(LoopDelay));
            }
            else
            {
                _timer?.Dispose();
            }
        }

        private void TimerCallback(object? state)
        {
            if (_icon != null)
            {
                // Runs on a thread-pool thread, so the replay is fire-and-forget and any exception
                // is not observed.
                _ = Task.Run(  async () =>     {   await _icon.PlayFromBeginning();});
            }
        }

        private async Task OnIconComplete()
        {
            // currently waiting for the base animation complete event? Then execute the 'Finish' actions and trigger the finished animation
            if (_waitingForBaseAnimationComplete)
            { 
                // The first complete after Finish swaps in the finish settings and starts the
                // second animation.
                await BaseAnimationComplete();
            }
            //  otherwise if waiting for the Finished animation to complete, execute the finished action
            else if (_waitingForFinishedComplete)
            {
                // The second complete ends the sequence.
                await FinishedComplete();
            }
        }

        /// <summary>
        /// Null finish values keep the current setting, except the trigger, which is always
        /// replaced.
        /// </summary>
        public async Task Finish(string? finishSource, string? finishState,
            string? finishPrimaryColor, string? finishSecondaryColor,
            AnimationTrigger finishTrigger, int finishDelay,
            Action finishAction)
        {
            // Stop the loop delay to ensure no further animations occur on this icon
            _finishing = true;
            LoopDelay = 0;
            _timer?.Dispose();
        
            // Save all values into 'Finish' properties
            _finishAction = finishAction;
            _finishSource = finishSource;
            _finishDelay = finishDelay;
            _finishState = finishState;
            _finishPrimaryColor = finishPrimaryColor;
            _finishSecondaryColor = finishSecondaryColor;
            _finishTrigger = finishTrigger;
        
            // if icon is not moving, trigger the BaseAnimationComplete call immediately (as the 'On complete' event will not fire)
            if (!await _icon!.IsPlaying())
            {
                await BaseAnimationComplete();
            } else
            // Otherwise, wait until the 'On complete' event fires to continue
            {
                _waitingForBaseAnimationComplete = true;
            }
        }

        private async Task BaseAnimationComplete()
        {
            // Cleared before re-rendering so the complete event of the new animation reaches the
            // second stage.
            _waitingForBaseAnimationComplete = false;
            // Update icon with 'finish' settings
            Source = _finishSource ?? Source;
            PrimaryColor = _finishPrimaryColor ?? PrimaryColor;
            SecondaryColor = _finishSecondaryColor ?? SecondaryColor;
            State = _finishState ?? State;
            Trigger = _finishTrigger;
        
            // Required to re-render icon with latest parameters
            StateHasChanged();
        
            // Stop the current animation
            await _icon!.Stop();
        
            // Play the finished animation
            _waitingForFinishedComplete = true;
            // The flag is set before playing so a quick complete event is not missed.
            await _icon.PlayFromBeginning();
        }

        private async Task FinishedComplete()
        {
            _waitingForFinishedComplete = false;

            // Cleared so a later Finish without a value falls back to the component's current
            // parameters.
            _finishState = null;
            _finishPrimaryColor = null;
            _finishSecondaryColor = null;
            _finishSource = null;

            // Wait for specified delay
            await Task.Delay(_finishDelay);
            // The delay applies after the second animation ends and before the action and
            // OnFinished run.
            _finishDelay = 0;

            // Trigger action after delay
            _finishAction?.Invoke();
            _finishAction = null;

            await OnFinished.InvokeAsync();
        }

        public void Dispose()
        {
            _timer?.Dispose();
        }
    }
