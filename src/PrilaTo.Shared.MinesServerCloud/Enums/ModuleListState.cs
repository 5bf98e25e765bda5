namespace PrilaTo.Shared.MinesServerCloud.Enums;

/// <summary>
/// State of a cloud module on this installation. The files name the same states in several ways:
/// each other spelling points at the one member of its state.
/// </summary>
public enum ModuleListState
{
    NotInstalled,
    UpToDate,
    UpdateAvailable,
    LicenseInvalid,

    Available = NotInstalled,
    InactiveModule = NotInstalled,
    Installed = UpToDate,
    ActiveModule = UpToDate,
    NeedsUpdate = UpdateAvailable,
    Updating = UpdateAvailable
}
