namespace PrilaTo.SelvaVel.Razor.Enums;

/// <summary>
/// Filter for module list display
/// </summary>
public enum ModuleFilter
{
    /// <summary>
    /// Default value, so an unset filter shows every module.
    /// </summary>
    All,
    Active,
    Inactive,
    /// <summary>
    /// Modules with newer version in repository than installed
    /// </summary>
    UpdateAvailable
}
