namespace PrilaTo.Core.Razor.Wizard.Enums;

/// <summary>
/// Outcome of a wizard test step; Idle means not yet started. The files name the same states in
/// several ways: each other spelling points at the one member of its state.
/// </summary>
public enum TestState
{
    Idle,
    Running,
    Passed,
    Failed,
    Warning,

    NotStarted = Idle,
    None = Idle,
    Waiting = Idle,
    InProgress = Running,
    Active = Running,
    Testing = Running,
    Success = Passed,
    Successful = Passed,
    IsOk = Passed,
    Error = Failed
}
