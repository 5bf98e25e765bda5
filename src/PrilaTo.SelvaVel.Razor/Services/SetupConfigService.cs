using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Microsoft.Extensions.Logging;
using PrilaTo.SelvaVel.Razor.Models;

namespace PrilaTo.SelvaVel.Razor.Services;

/// <summary>
/// Provides access to Easyjob installation information read from the setup configuration file.
/// Setup information is available after <see cref="Initialize"/> has been called.
/// </summary>
public class SetupConfigService(ILogger<SetupConfigService> logger)
{
    #region Fields

    /// <summary>
    /// The installation path of Easyjob read from setup configuration
    /// </summary>
    private string? _installationPath;

    /// <summary>
    /// The loaded setup configuration containing all installation details
    /// </summary>
    private SetupConfig? _setupConfig;

    /// <summary>
    /// Flag indicating whether the service has been initialized
    /// </summary>
    private bool _isInitialized = false;

    /// <summary>
    /// Logger for recording service operations and errors
    /// </summary>
    private readonly ILogger<SetupConfigService> _logger = logger;

    /// <summary>
    /// The name of the installation path parameter in setup configuration
    /// </summary>
    private readonly string _installPathParameterName = "InstallPath";

    #endregion

    #region Public Properties

    /// <summary>
    /// Gets the Easyjob installation path. Value is null if the service is not initialized or no installation is found.
    /// </summary>
    public string? InstallationPath 
    { 
        get 
        {
            if (!_isInitialized)
                return null;
            
            return _installationPath;
        }
    }

    /// <summary>
    /// Gets the Easyjob version. Value is null if the service is not initialized or the version cannot be determined.
    /// </summary>
    public string? EasyjobVersion 
    { 
        // The version is read from the executable on each access, not cached, so it reflects an
        // update made after initialization.
        get 
        {
            if (!_isInitialized)
                return null;
            
            return GetEasyjobVersion();
        }
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Initializes the service by loading setup configuration and extracting installation information.
    /// Does nothing if the service is already initialized.
    /// </summary>
    public void Initialize()
    {
        // Initialization runs once; after a failure the flag is still set, so later reads return
        // null until Reset is called.
        if (_isInitialized)
            return;

        try
        {
            // The install path depends on the config loaded first; with no config the path stays
            // null.
            _setupConfig = LoadSetupConfigInternal();
            _installationPath = GetParameterValueInternal(_installPathParameterName);
            _isInitialized = true;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error initializing SetupConfigService");
            // Marked initialized even on error so a broken or missing config is not re-read on
            // every access.
            _isInitialized = true;
        }
    }

    /// <summary>
    /// Resets the service to uninitialized state, forcing reload on next initialization.
    /// </summary>
    public void Reset()
    {
        _installationPath = null;
        _setupConfig = null;
        _isInitialized = false;
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Gets the Easyjob version from the installed executable.
    /// </summary>
    /// <returns>The version string of the Easyjob executable, or null if not found.</returns>
    private string? GetEasyjobVersion()
    {
        try
        {
            if (string.IsNullOrEmpty(_installationPath))
                return null;

            // Returns null when the executable is absent; ProductVersion may itself be null for a
            // file without version resources.
            string executablePath = Path.Combine(_installationPath, "easyjob.exe");
            if (!File.Exists(executablePath))
                return null;

            var versionInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(executablePath);
            return versionInfo.ProductVersion;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error getting Easyjob version");
            return null;
        }
    }

    /// <summary>
    /// Loads the setup configuration from XML file. Tries multiple possible locations.
    /// </summary>
    /// <returns>The loaded setup configuration, or null if not found.</returns>
    private SetupConfig? LoadSetupConfigInternal()
    {
        var setupConfigFile = GetSetupConfigFile();
        if (setupConfigFile == null || !setupConfigFile.Exists)
            return null;

        try
        {
            XmlSerializer serializer = new(typeof(SetupConfig));
            // Opened with shared read so the file can be read while the suite holds it open for
            // reading.
            using var fileStream = new FileStream(setupConfigFile.FullName, FileMode.Open, FileAccess.Read, FileShare.Read);
            return (SetupConfig?)serializer.Deserialize(fileStream);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error loading setup config");
            return null;
        }
    }

    /// <summary>
    /// Gets the value of a parameter from the loaded setup configuration.
    /// </summary>
    /// <param name="parameterName">The name of the parameter to retrieve.</param>
    /// <returns>The parameter value, or null if not found.</returns>
    private string? GetParameterValueInternal(string parameterName)
    {
        // Returns null when the parameter list is missing or no parameter has that exact,
        // case-sensitive name; with duplicates the first one wins.
        if (_setupConfig?.Parameters?.ParameterList == null)
            return null;

        return _setupConfig.Parameters.ParameterList
            .FirstOrDefault(p => p.Name == parameterName)?.Value;
    }

    /// <summary>
    /// Locates the setup configuration file by checking common installation directories.
    /// </summary>
    /// <returns>FileInfo for setup config file, or null if not found</returns>
    private static FileInfo? GetSetupConfigFile()
    {
        // Checked in order local, roaming, then machine-wide application data; the first existing
        // file is used, so a per-user config overrides the shared one.
        var possiblePaths = new[]
        {
            Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                @"protonic software\easyjob 6\setupconfig.xml"),

            Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                @"protonic software\easyjob 6\setupconfig.xml"),

            Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                @"protonic software\easyjob 6\setupconfig.xml")
        };

        foreach (var path in possiblePaths)
        {
            if (File.Exists(path))
            {
                return new FileInfo(path);
            }
        }

        return null;
    }

    #endregion
}
