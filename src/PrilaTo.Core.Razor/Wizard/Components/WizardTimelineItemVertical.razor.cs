using Microsoft.AspNetCore.Components;
using MudBlazor;
using PrilaTo.Core.Razor.Wizard.Enums;

namespace PrilaTo.Core.Razor.Wizard.Components;

/// <summary>
/// Represents a timeline item within a Wizard step, highlighting the status and visually indicating progress.
/// </summary>
public partial class WizardTimelineItemVertical : ComponentBase
{
    /// <summary>
    /// Gets or sets the content to be displayed within the timeline item.
    /// </summary>
    [Parameter]
    public RenderFragment? ItemContent { get; set; } = null;

    /// <summary>
    /// Gets or sets the icon content to be displayed within the timeline item dot.
    /// </summary>
    [Parameter]
    public RenderFragment? ItemDot { get; set; } = null;

    /// <summary>
    /// Gets or sets the default icon displayed in the timeline item.
    /// </summary>
    [Parameter]
    public string Icon { get; set; } = "material-symbols-outlined/timer";

    /// <summary>
    /// Gets or sets the index of the wizard step this timeline item corresponds to.
    /// </summary>
    [Parameter]
    public int? Index { get; set; }

    /// <summary>
    /// Reference to the parent Wizard component, provided via cascading parameter.
    /// </summary>
    [CascadingParameter]
    public Wizard? Parent { get; set; }

    /// <summary>
    /// Gets the corresponding WizardStep based on the provided Index.
    /// </summary>
    public WizardStep? ParentStep => Parent?.Steps != null && Index >= 0 && Index < Parent.Steps.Count
        ? Parent.Steps[Index.Value]
        : null;

    /// <summary>
    /// Determines the color of the timeline item based on the current state of the parent step.
    /// </summary>
    /// <returns>The color corresponding to the test state of the parent step.</returns>
    private Color GetColor()
    {
        // An Index that is null, negative or past the registered steps yields no step and falls
        // back to the default colour.
        if (ParentStep == null) return Color.Default;

        // Passed maps to success, Running to warning and Failed to error; any other state keeps
        // the default colour.
        return ParentStep.TestState switch
        {
            TestState.Passed => Color.Success,
            TestState.Running => Color.Warning,
            TestState.Failed => Color.Error,
            _ => Color.Default
        };
    }

    /// <summary>
    /// Determines the icon type based on the current state of the parent step.
    /// </summary>
    /// <returns>The icon string corresponding to the test state of the parent step.</returns>
    private string GetIcon()
    {
        // Without a matching step the caller-supplied Icon is shown unchanged.
        if (ParentStep == null) return Icon;

        // Running shows the same timer glyph as the default Icon, so an unstarted step and a
        // running one differ only by colour unless Icon is overridden.
        return ParentStep.TestState switch
        {
            TestState.Passed => "material-symbols-outlined/check",
            TestState.Running => "material-symbols-outlined/timer",
            TestState.Failed => "material-symbols-outlined/cancel",
            _ => Icon
        };
    }

    /// <summary>
    /// Determines the severity of the timeline item based on the current state of the parent step.
    /// </summary>
    /// <returns>The severity corresponding to the test state of the parent step.</returns>
    private Severity GetSeverity()
    {
        // An unresolved step index reports normal severity, matching the default colour and icon
        // fallbacks.
        if (ParentStep == null) return Severity.Normal;

        return ParentStep.TestState switch
        {
            TestState.Passed => Severity.Success,
            TestState.Running => Severity.Warning,
            TestState.Failed => Severity.Error,
            _ => Severity.Normal
        };
    }
}
