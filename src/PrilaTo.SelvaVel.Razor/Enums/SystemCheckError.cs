namespace PrilaTo.SelvaVel.Razor.Enums;

/// <summary>
/// Defines the type of error encountered during system checks.
/// </summary>
public enum SystemCheckError
{
    /// <summary>
    /// None is the default value, so an unset error means no check has failed.
    /// </summary>
    None,
    InstallationPathNotFound,
    UnsupportedVersion,
    ConnectionSettingsNotFound,
    DatabaseConnectionError,
    SharedFolderError,
    WebAppUriError,
}
