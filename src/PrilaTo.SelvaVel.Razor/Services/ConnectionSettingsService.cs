/*
 * Loads database connection settings from an XML file in an application data folder and turns them
 * into a SQL Server connection string. Initialize runs the load once and marks the service
 * initialized even when loading fails. Until it has run, ConnectionSettings, ConnectionString and
 * GetDatabaseVersion return null or empty. Reset clears both values so the next Initialize reads
 * the file again. The stored password is decrypted through CryptoService each time a connection
 * string is built.
 */
using System.Xml.Serialization;
using Microsoft.Data.SqlClient;
using PrilaTo.SelvaVel.Razor.Models;

namespace PrilaTo.SelvaVel.Razor.Services;

public class ConnectionSettingsService
{
    private ConnectionSettings? _connectionSettings;
    /// <summary>
    /// Set to true by Initialize whether or not settings were found, so a missing or broken file is
    /// not read again until Reset.
    /// </summary>
    private bool _isInitialized;
    private readonly ILogger<ConnectionSettingsService> _logger;
    private readonly CryptoService _cryptoService;
    private readonly PropertiesService _propertiesService;
    
    public ConnectionSettingsService(
        ILogger<ConnectionSettingsService> logger,
        CryptoService cryptoService,
        PropertiesService propertiesService)
    {
        _logger = logger;
        _cryptoService = cryptoService;
        _propertiesService = propertiesService;
    }
    
    /// <summary>
    /// Later calls return at once, even when the first call left the settings null.
    /// </summary>
    public void Initialize()
    {
        if (_isInitialized)
        {
            return;
        }

        try
        {
            _connectionSettings = LoadConnectionSettingsInternal();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error initializing ConnectionSettingsService");
            _connectionSettings = null;
        }
        finally
        {
            _isInitialized = true;
        }
    }

    public void Reset()
    {
        _connectionSettings = null;
        _isInitialized = false;
    }

    public ConnectionSettings? ConnectionSettings 
    {
        get
        {
            if (!_isInitialized)
            {
                return null;
            }

            return _connectionSettings;
        }
    }

    /// <summary>
    /// Rebuilt on every read, which decrypts the password again each time. Returns an empty string
    /// when not initialized, when no settings were loaded or when building fails.
    /// </summary>
    public string ConnectionString {
        get
        {
            if (!_isInitialized)
            {
                return string.Empty;
            }
            
            return BuildConnectionString() ?? string.Empty;
        }
    }

    /// <summary>
    /// The check only requires that Initialize has run, not that settings loaded. The version
    /// itself comes from the DatabaseVersion property, read synchronously.
    /// </summary>
    public string? GetDatabaseVersion()
    {
        if (!_isInitialized)
        {
            return null;
        }
        
        var properties = _propertiesService.GetProperties("DatabaseVersion");
        
        return properties?.Value;
    }

    private string? BuildConnectionString()
    {
        try
        {
            if (_connectionSettings == null)
            {
                return null;
            }
            
            // Uses the first key set with hex input. A value that can't be decrypted throws, is
            // logged below and yields a null connection string.
            var decryptedPassword = _cryptoService.Decrypt(_connectionSettings.EncryptedPassword);
            // ConnectTimeout is copied from the settings unchanged; SqlConnectionStringBuilder
            // treats it as seconds.
            var builder = new SqlConnectionStringBuilder
            {
                DataSource = _connectionSettings.Server,
                InitialCatalog = _connectionSettings.Database,
                UserID = _connectionSettings.User,
                Password = decryptedPassword,
                ConnectTimeout = _connectionSettings.TimeOut,
                TrustServerCertificate = true
            };
            
            return builder.ConnectionString;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error building connection string");
            return null;
        }
    }

    private ConnectionSettings? LoadConnectionSettingsInternal()
    {
        var settingsFile = GetConnectionSettingsFile();
        // A missing file gives null settings without logging anything.
        if (settingsFile == null || !settingsFile.Exists)
        {
            return null;
        }

        try
        {
            // The file's root element maps to ConnectionConfiguration, and the settings sit three
            // levels below it. A missing level at any depth returns null instead of throwing.
            var xmlSerializer = new XmlSerializer(typeof(ConnectionConfiguration));

            // Opened read-only and shared for reading. A process holding the file for writing
            // causes an IOException, which is logged and returned as null.
            using var fileStream = new FileStream(settingsFile.FullName, FileMode.Open, FileAccess.Read, FileShare.Read);
            var connectionConfiguration = (ConnectionConfiguration?)xmlSerializer.Deserialize(fileStream);

            if (connectionConfiguration?.DataConnectionSettings?.XmlSerializerSection?.ConnectionSettings is null)
            {
                return null;
            }

            return connectionConfiguration.DataConnectionSettings.XmlSerializerSection.ConnectionSettings;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error loading connection settings");
            return null;
        }
    }

    /// <summary>
    /// Checks local application data, then roaming, then common application data, and returns the
    /// first file that exists, so a per-user file takes precedence over a machine-wide one. The
    /// relative path uses backslash separators.
    /// </summary>
    private static FileInfo? GetConnectionSettingsFile()
    {
        string[] possiblePaths = [
            Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                "protonic software\\easyjob 6\\ConnectionSettings.xml"),

            Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                "protonic software\\easyjob 6\\ConnectionSettings.xml"),

            Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                "protonic software\\easyjob 6\\ConnectionSettings.xml")
        ];

        foreach (var path in possiblePaths)
        {
            if (File.Exists(path))
            {
                return new FileInfo(path);
            }
        }

        return null;
    }
}
