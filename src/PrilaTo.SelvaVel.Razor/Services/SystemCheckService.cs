/*
 * Runs the system check as fixed stages that must happen in order: installation and version,
 * connection settings, database, shared folder and web app. Each stage sets its own TestState. On
 * failure it sets that state and the overall state to Error, records one SystemCheckError and
 * returns, so later stages stay NotStarted. SystemCheckChanged is raised after each state change,
 * and listeners read the properties for the new values. Reset runs first and also resets the five
 * services that are used, so each run reads configuration, database values, share and web app
 * settings afresh.
 */
using PrilaTo.Core.Razor.Wizard.Enums;
using PrilaTo.SelvaVel.Razor.Enums;
using Microsoft.Extensions.Logging;

namespace PrilaTo.SelvaVel.Razor.Services;

public class SystemCheckService
{
    private readonly SetupConfigService _setupConfigService;
    private readonly ConnectionSettingsService _connectionSettingsService;
    private readonly PropertiesService _propertiesService;
    private readonly DataShareService _dataShareService;
    private readonly WebAppService _webAppService;
    private readonly ILogger<SystemCheckService> _logger;
    private readonly ActivationInfoService _activationInfoService;

    /// <summary>
    /// Holds the error of the first stage that failed; it stays None after Reset and on full
    /// success.
    /// </summary>
    private SystemCheckError _systemCheckError;
    private TestState _easyjobState;
    private TestState _dbState;
    private TestState _shareState;
    private TestState _webAppState;
    /// <summary>
    /// Is InProgress while the check runs, Error as soon as any stage fails, and Success only after
    /// the web app stage passes.
    /// </summary>
    private TestState _systemTestState;
    /// <summary>
    /// Raised with empty arguments, so subscribers have to read the state properties themselves.
    /// </summary>
    public event EventHandler? SystemCheckChanged;

    public SystemCheckError SystemCheckError => _systemCheckError;
    public TestState EasyjobState => _easyjobState;
    public TestState DbState => _dbState;
    public TestState ShareState => _shareState;
    public TestState WebAppState => _webAppState;
    public TestState SystemTestState => _systemTestState;

    /// <summary>
    /// Awaited once in each of four stages, so a fully successful run waits at least 800 ms in
    /// total.
    /// </summary>
    private readonly int _artificialDelay = 200;

    public SystemCheckService(SetupConfigService setupConfigService, ConnectionSettingsService connectionSettingsService,
        PropertiesService propertiesService, ILogger<SystemCheckService> logger, DataShareService dataShareService, 
        WebAppService webAppService, ActivationInfoService activationInfoService)
    {
        _setupConfigService = setupConfigService;
        _connectionSettingsService = connectionSettingsService;
        _propertiesService = propertiesService;
        _logger = logger;
        _dataShareService = dataShareService;
        _webAppService = webAppService;
        _activationInfoService = activationInfoService;
    }

    public async Task CheckSystemAsync()
    {
        // Clears the previous run's states and the cached data of the services before anything is
        // read again.
        Reset();

        _systemTestState = TestState.InProgress;
        SystemCheckChanged?.Invoke(this, EventArgs.Empty);

        // Check installation path
        try
        {
            _easyjobState = TestState.InProgress;
            SystemCheckChanged?.Invoke(this, EventArgs.Empty);

            // Has to run before InstallationPath and EasyjobVersion are read below.
            _setupConfigService.Initialize();
            SystemCheckChanged?.Invoke(this, EventArgs.Empty);

            // Initialize connection settings to get Server and Database info
            _connectionSettingsService.Initialize();
            SystemCheckChanged?.Invoke(this, EventArgs.Empty);

            await Task.Delay(_artificialDelay);

            // An empty path ends the check here, before connection settings or the database are
            // looked at.
            if (string.IsNullOrEmpty(_setupConfigService.InstallationPath))
            {
                _easyjobState = TestState.Error;
                _systemTestState = TestState.Error;
                _systemCheckError = SystemCheckError.InstallationPathNotFound;
                SystemCheckChanged?.Invoke(this, EventArgs.Empty);
                return;
            }

            var easyjobVersion = _setupConfigService.EasyjobVersion;
            // Only the first character is checked: "6.1" passes, while "5.9" or an empty version
            // gives UnsupportedVersion.
            if (string.IsNullOrEmpty(easyjobVersion) || easyjobVersion[0] != '6')
            {
                _easyjobState = TestState.Error;
                _systemTestState = TestState.Error;
                _systemCheckError = SystemCheckError.UnsupportedVersion;
                SystemCheckChanged?.Invoke(this, EventArgs.Empty);
                return;
            }
        }
        catch (Exception ex)
        {
            // The try also covers the connection settings initialization, so an exception from
            // either service is reported as InstallationPathNotFound.
            _logger.LogError(ex, "Error checking installation path");
            _easyjobState = TestState.Error;
            _systemTestState = TestState.Error;
            _systemCheckError = SystemCheckError.InstallationPathNotFound;
            SystemCheckChanged?.Invoke(this, EventArgs.Empty);
            return;
        }

        // Check connection settings
        try
        {
            // Relies on Initialize above; the easyjob row turns Success only after both the
            // installation and the connection settings checks pass.
            if (_connectionSettingsService.ConnectionSettings == null)
            {
                _easyjobState = TestState.Error;
                _systemTestState = TestState.Error;
                _systemCheckError = SystemCheckError.ConnectionSettingsNotFound;
                SystemCheckChanged?.Invoke(this, EventArgs.Empty);
                return;
            }

            _easyjobState = TestState.Success;
            SystemCheckChanged?.Invoke(this, EventArgs.Empty);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error checking connection settings");
            _easyjobState = TestState.Error;
            _systemTestState = TestState.Error;
            _systemCheckError = SystemCheckError.ConnectionSettingsNotFound;
            SystemCheckChanged?.Invoke(this, EventArgs.Empty);
            return;
        }

        // Check database connection
        try
        {
            _dbState = TestState.InProgress;
            SystemCheckChanged?.Invoke(this, EventArgs.Empty);

            await Task.Delay(_artificialDelay);
            // Reading the "DatabaseVersion" property is the connection test; a null result and an
            // exception both count as DatabaseConnectionError.
            var testProperty = await _propertiesService.GetPropertiesAsync("DatabaseVersion");
            if (testProperty is null)
            {
                _dbState = TestState.Error;
                _systemTestState = TestState.Error;
                _systemCheckError = SystemCheckError.DatabaseConnectionError;
                SystemCheckChanged?.Invoke(this, EventArgs.Empty);
                return;
            }

            // The activation info is read from the database, so only once the database answers.
            await _activationInfoService.InitializeActivationInfoAsync();
            // The state turns Success only after the activation info is loaded as well; an
            // exception while loading it is also reported as a database error.
            _dbState = TestState.Success;
            SystemCheckChanged?.Invoke(this, EventArgs.Empty);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error checking database connection");
            _dbState = TestState.Error;
            _systemTestState = TestState.Error;
            _systemCheckError = SystemCheckError.DatabaseConnectionError;
            SystemCheckChanged?.Invoke(this, EventArgs.Empty);
            return;
        }

        // Check shared folder
        try
        {
            _shareState = TestState.InProgress;
            SystemCheckChanged?.Invoke(this, EventArgs.Empty);

            // The event between initialization and test lets listeners show the loaded share
            // settings before the test result arrives.
            await _dataShareService.InitializeAsync();
            SystemCheckChanged?.Invoke(this, EventArgs.Empty);

            await Task.Delay(_artificialDelay);
            // A false result and an exception both end the check with SharedFolderError.
            if (!await _dataShareService.TestShareFolder())
            {
                _shareState = TestState.Error;
                _systemTestState = TestState.Error;
                _systemCheckError = SystemCheckError.SharedFolderError;
                SystemCheckChanged?.Invoke(this, EventArgs.Empty);
                return;
            }

            _shareState = TestState.Success;
            SystemCheckChanged?.Invoke(this, EventArgs.Empty);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error checking shared folder");
            _shareState = TestState.Error;
            _systemTestState = TestState.Error;
            _systemCheckError = SystemCheckError.SharedFolderError;
            SystemCheckChanged?.Invoke(this, EventArgs.Empty);
            return;
        }

        // Check web app
        try
        {
            _webAppState = TestState.InProgress;
            SystemCheckChanged?.Invoke(this, EventArgs.Empty);

            // Reads the web app address from the database; the test below returns false when no
            // address was found.
            await _webAppService.InitializeAsync();
            SystemCheckChanged?.Invoke(this, EventArgs.Empty);

            await Task.Delay(_artificialDelay);
            // A false result and an exception both end the check with WebAppUriError.
            if (!await _webAppService.TestWebAppUri())
            {
                _webAppState = TestState.Error;
                _systemTestState = TestState.Error;
                _systemCheckError = SystemCheckError.WebAppUriError;
                SystemCheckChanged?.Invoke(this, EventArgs.Empty);
                return;
            }

            _webAppState = TestState.Success;
            SystemCheckChanged?.Invoke(this, EventArgs.Empty);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error checking WebApp Uri");
            _webAppState = TestState.Error;
            _systemTestState = TestState.Error;
            _systemCheckError = SystemCheckError.WebAppUriError;
            SystemCheckChanged?.Invoke(this, EventArgs.Empty);
            return;
        }

        // Reached only when all four stages have passed.
        _systemTestState = TestState.Success;
        SystemCheckChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Resetting the services matters: WebAppService.InitializeAsync, for example, returns early
    /// while its initialized flag is still set, so without Reset a second run would reuse the old
    /// address.
    /// </summary>
    private void Reset()
    {
        _systemCheckError = SystemCheckError.None;
        _easyjobState = TestState.NotStarted;
        _dbState = TestState.NotStarted;
        _shareState = TestState.NotStarted;
        _webAppState = TestState.NotStarted;
        _systemTestState = TestState.NotStarted;

        _setupConfigService.Reset();
        _connectionSettingsService.Reset();
        _activationInfoService.Reset();
        _dataShareService.Reset();
        _webAppService.Reset();
        SystemCheckChanged?.Invoke(this, EventArgs.Empty);
    }
}
