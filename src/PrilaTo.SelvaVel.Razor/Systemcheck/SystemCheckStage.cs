namespace PrilaTo.SelvaVel.Razor.Systemcheck;

/// <summary>
/// Defines the stages for system checks in a wizard-style process.
/// Each stage represents a specific check that must pass before proceeding.
/// </summary>
public enum SystemCheckStage
{
    /// <summary>
    /// Idle comes first and is the default, so a new wizard starts before any check runs.
    /// </summary>
    Idle,
    InstallationPath,
    ConnectionSettings,
    Database,
    SharedFolder,
    WebApp
}
