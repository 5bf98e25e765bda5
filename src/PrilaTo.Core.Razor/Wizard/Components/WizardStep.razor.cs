using Microsoft.AspNetCore.Components;
using PrilaTo.Core.Razor.Wizard.Enums;

namespace PrilaTo.Core.Razor.Wizard.Components;

/// <summary>
/// Represents a step component within a Wizard, used to define individual steps in the Wizard flow.
/// </summary>
public partial class WizardStep : ComponentBase
{
    /// <summary>
    /// Gets or sets the heading title of the wizard step.
    /// </summary>
    [Parameter]
    public string Heading { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the description providing more details about the wizard step.
    /// </summary>
    [Parameter]
    public string Description { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets a value indicating whether this step is optional.
    /// </summary>
    [Parameter]
    public bool Optional { get; set; } = false;

    /// <summary>
    /// Gets or sets a value indicating whether the step should be visible on the timeline.
    /// </summary>
    [Parameter]
    public bool ShowOnTimeLine { get; set; } = true;

    /// <summary>
    /// Gets or sets a value indicating whether the title bar should be displayed.
    /// </summary>
    [Parameter]
    public bool ShowTitleBar { get; set; } = true;

    /// <summary>
    /// Gets or sets the type of progress indicator shown for the step.
    /// </summary>
    [Parameter]
    public ProgressType ProgressType { get; set; } = ProgressType.Horizontal;

    /// <summary>
    /// Gets or sets the state of the test associated with this step.
    /// When changed, triggers a state change notification to the parent wizard.
    /// </summary>
    public TestState TestState
    {
        // Reading never notifies the wizard; only an actual change of value raises the parent's
        // state-changed callback.
        get => _testState;
        set
        {
            // Assigning the same state again is a no-op, so repeated sets during parameter updates
            // do not trigger extra wizard notifications.
            if (_testState != value)
            {
                _testState = value;
                // Parent is dereferenced without a null check, so changing the state of a step
                // rendered outside a Wizard throws a NullReferenceException.
                Parent.OnStepStateChanged(); // Notify the Wizard
            }
        }
    }
    
    /// <summary>
    /// Starts at the enum's default value, so a new step shows the default colour and icon on the
    /// timeline until its state is set.
    /// </summary>
    private TestState _testState;

    /// <summary>
    /// Gets or sets the content to be displayed within the wizard step.
    /// </summary>
    [Parameter]
    public RenderFragment? ChildContent { get; set; }

    /// <summary>
    /// Gets or sets the custom action buttons or controls for the step.
    /// </summary>
    [Parameter]
    public RenderFragment? ActionsContent { get; set; } = null;

    /// <summary>
    /// Reference to the parent Wizard component, provided via cascading parameter.
    /// </summary>
    [CascadingParameter]
    public Wizard? Parent { get; set; }

    /// <summary>
    /// Gets a value indicating whether this step is currently visible in the Wizard.
    /// </summary>
    public bool Visible => Parent != null && Parent.CurrentStepIndex == Parent.Steps.IndexOf(this);

    /// <summary>
    /// Called when the component is initialized.
    /// Registers itself with the parent Wizard.
    /// </summary>
    protected override void OnInitialized()
    {
        // Registration order decides the step's index in Parent.Steps, which Visible and the
        // timeline items use to find this step.
        Parent.RegisterStep(this);
    }
    /// <summary>
    /// Called when the component's parameters are set.
    /// </summary>
    /// <remarks>
    /// This method checks the `ShowOnTimeLine` property. If it is set to false, the `TestState` is set to `TestState.Passed`.
    /// </remarks>
    protected override void OnParametersSet()
    {
        // A step hidden from the timeline is marked passed on every parameter update, so it can
        // never stay Running or Failed once parameters are set again.
        if (ShowOnTimeLine == false) TestState = TestState.Passed;

    }
 

}
