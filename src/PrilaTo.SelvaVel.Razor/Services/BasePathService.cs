using PrilaTo.Shared.MinesServerCloud.Dtos;
using PrilaTo.Shared.MinesServerCloud.Enums;

namespace PrilaTo.SelvaVel.Razor.Services;

/// <summary>
/// Service for retrieving base paths for modules.
/// </summary>
public class BasePathService
{
    private readonly DataShareService _dataShareService;
    private readonly SetupConfigService _setupConfigService;

    /// <summary>
    /// Initializes a new instance of the <see cref="BasePathService"/> class.
    /// </summary>
    /// <param name="dataShareService">The data share service.</param>
    /// <param name="setupConfigService">Service for installation paths.</param>
    public BasePathService(DataShareService dataShareService, SetupConfigService setupConfigService)
    {
        _dataShareService = dataShareService;
        _setupConfigService = setupConfigService;
    }

    /// <summary>
    /// Gets the base path for a specific module file.
    /// </summary>
    /// <param name="file">The module list item file.</param>
    /// <returns>The base path.</returns>
    public string? GetBasePath(ModuleListItemFileDto file)
    {
        return GetBasePath(file.BasePath);
    }

    /// <summary>
    /// Gets the base path for a specific module path.
    /// </summary>
    /// <param name="modulePath">The module path enum value.</param>
    /// <returns>The base path.</returns>
    public string? GetBasePath(ModulePath modulePath)
    {
        // An unknown enum value gives an empty string, not null. Callers that test only for null
        // will treat it as a path.
        return modulePath switch
        {
            ModulePath.SharedModule => GetSharedModulesFolder(),
            ModulePath.Report => GetReportFolder(),
            ModulePath.SharedData => GetSharedDataFolder(),
            ModulePath.EasyjobInstall => GetEasyjobInstallFolder(),
            ModulePath.PrilaToInstall => GetPrilaToInstallFolder(),
            ModulePath.UserCustomizing => GetUserCustomizingFolder(),
            ModulePath.SharedCustomizing => GetSharedCustomizingFolder(),
            _ => string.Empty
        };
    }

    /// <summary>
    /// Null when no share directory is set. Otherwise it is the PrilaTo folder on the share.
    /// </summary>
    private string? GetSharedModulesFolder()
    {
        if (_dataShareService.ShareDirectory == null)
        {
            return null;
        }

        return Path.Combine(_dataShareService.ShareDirectory.FullName, "PrilaTo");
    }

    /// <summary>
    /// Null when no share directory is set. Otherwise it is the Customizing folder on the share.
    /// </summary>
    private string? GetSharedCustomizingFolder()
    {
        if (_dataShareService.ShareDirectory == null)
        {
            return null;
        }
        
        return Path.Combine(_dataShareService.ShareDirectory.FullName, "Customizing");
    }

    private string? GetUserCustomizingFolder()
    {
        return "";
    }
    
    /// <summary>
    /// Built from the Program Files folder of the current process, so a 32-bit process resolves to
    /// the x86 location on 64-bit Windows.
    /// </summary>
    private string GetPrilaToInstallFolder()
    {
        return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "PrilaTo");
    }
    
    /// <summary>
    /// Null when the setup configuration has no installation path.
    /// </summary>
    private string? GetEasyjobInstallFolder()
    {
        return _setupConfigService.InstallationPath;
    }
    
    /// <summary>
    /// The share root itself, or null when no share directory is set.
    /// </summary>
    private string? GetSharedDataFolder()
    {
        return _dataShareService.ShareDirectory?.FullName;
    }
    
    private string GetReportFolder()
    {
        return "";
    }
}
