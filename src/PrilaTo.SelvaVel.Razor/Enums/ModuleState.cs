namespace PrilaTo.SelvaVel.Razor.Enums;

/// <summary>
/// State of a module in the installed modules list
/// </summary>
public enum ModuleState
{
    /// <summary>
    /// Activated is the default value, so an unset state reads as activated.
    /// </summary>
    Activated,
    Deactivated,
    UpdateAvailable
}
