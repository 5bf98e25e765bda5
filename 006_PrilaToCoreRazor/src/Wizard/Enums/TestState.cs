namespace PrilaTo.Core.Razor.Wizard.Enums;

/// <summary>
/// Outcome of a wizard test step; Idle means not yet started.
/// </summary>
public enum TestState
{
    Idle,
    Running,
    Passed,
    Failed
}
