using PrilaTo.SelvaVel.Razor.Helpers;
using PrilaTo.Shared.MinesServerCloud.Dtos;

namespace PrilaTo.SelvaVel.Razor.Services;

/// <summary>
/// Installs and removes cloud modules: downloads each file of a version, extracts it into the
/// folder of its base path and writes the module's manifest.
/// </summary>
public class InstallService
{
    private readonly CloudModuleService _cloudModuleService;
    private readonly DownloadService _downloadService;
    private readonly ZipService _zipService;
    private readonly BasePathService _basePathService;
    private readonly ModuleManifestService _moduleManifestService;
    private readonly ILogger<InstallService> _logger;

    public InstallService(
        CloudModuleService cloudModuleService,
        DownloadService downloadService,
        ZipService zipService,
        BasePathService basePathService,
        ModuleManifestService moduleManifestService,
        ILogger<InstallService> logger)
    {
        _cloudModuleService = cloudModuleService;
        _downloadService = downloadService;
        _zipService = zipService;
        _basePathService = basePathService;
        _moduleManifestService = moduleManifestService;
        _logger = logger;
    }

    /// <summary>
    /// Installs each of the cloud's defaults at its newest version; false at the first failure.
    /// </summary>
    public async Task<bool> InstallDefaults()
    {
        try
        {
            foreach (var module in await _cloudModuleService.RefreshDefaultsAsync())
            {
                var newestModuleVersion = module.ModuleVersions
                    .OrderByDescending(m => new Version(m.VersionMajor, m.VersionMinor, m.VersionPatch))
                    .FirstOrDefault();

                if (newestModuleVersion == null || !await InstallModuleVersion(module, newestModuleVersion))
                {
                    _logger.LogError("Installing default {Namespace} failed", module.Namespace);
                    return false;
                }
            }

            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error installing defaults");
            return false;
        }
    }

    /// <summary>
    /// Downloads every file of the version, extracts each into its base path and then writes the
    /// manifest; nothing is extracted unless every download succeeded.
    /// </summary>
    public async Task<bool> InstallModuleVersion(ModuleListItemDto module, ModuleListItemVersionDto moduleVersion)
    {
        var downloads = new List<(ModuleListItemFileDto File, string FilePath)>();
        try
        {
            foreach (var file in moduleVersion.Files)
            {
                var filePath = await _downloadService.DownloadFileAsync(file);
                if (filePath == null)
                {
                    return false;
                }
                downloads.Add((file, filePath));
            }

            foreach (var (file, filePath) in downloads)
            {
                var basePath = _basePathService.GetBasePath(file);
                if (string.IsNullOrEmpty(basePath))
                {
                    _logger.LogError("No base path for {BasePath} of module {Namespace}", file.BasePath, module.Namespace);
                    return false;
                }

                _zipService.ExtractZip(file, filePath, basePath);
            }

            return _moduleManifestService.CreateNewManifestFile(module, moduleVersion);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error installing module {Namespace}", module.Namespace);
            return false;
        }
        finally
        {
            foreach (var (_, filePath) in downloads)
            {
                File.Delete(filePath);
            }
        }
    }

    /// <summary>
    /// Removes the module's folder (named after its namespace) under the base path of each of its
    /// files, and its manifest. False when no manifest of the module is found.
    /// </summary>
    public bool UninstallModuleListItem(ModuleListItemDto module)
    {
        try
        {
            var manifest = _moduleManifestService.ModuleManifests
                .FirstOrDefault(m => Path.GetFileName(m.FilePath) == module.Namespace + ".manifest");
            if (manifest == null)
            {
                _logger.LogError("No manifest found for module {Namespace}", module.Namespace);
                return false;
            }

            var basePaths = module.ModuleVersions
                .SelectMany(v => v.Files)
                .Select(f => _basePathService.GetBasePath(f))
                .Where(p => !string.IsNullOrEmpty(p))
                .Distinct();

            foreach (var basePath in basePaths)
            {
                var moduleFolder = Path.Combine(basePath!, module.Namespace);
                if (LongPathHelper.DirectoryExists(moduleFolder))
                {
                    LongPathHelper.DeleteDirectory(moduleFolder, true);
                }
            }

            if (LongPathHelper.FileExists(manifest.FilePath))
            {
                LongPathHelper.DeleteFile(manifest.FilePath);
            }

            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error uninstalling module {Namespace}", module.Namespace);
            return false;
        }
    }
}
