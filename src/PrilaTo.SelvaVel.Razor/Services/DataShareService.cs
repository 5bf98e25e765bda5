/*
 * Finds the shared data folder named by the DataPathShare property in the database and checks that
 * it can be written to. InitializeAsync looks the folder up once through a fresh context from the
 * factory and marks the service initialized even when the lookup fails. ShareDirectory therefore
 * stays null until Reset is called and InitializeAsync runs again. TestShareFolder needs that
 * initialization and a found folder before it writes and deletes a probe file.
 */
using Microsoft.EntityFrameworkCore;
using PrilaTo.SelvaVel.Razor.DataAccess;

namespace PrilaTo.SelvaVel.Razor.Services;

public class DataShareService
{
    private readonly ILogger<DataShareService> _logger;
    private readonly IDbContextFactory<EasyjobContext> _contextFactory;
    private DirectoryInfo? _shareDirectory;
    private bool _isInitialized;

    public DataShareService(ILogger<DataShareService> logger, IDbContextFactory<EasyjobContext> contextFactory)
    {
        _logger = logger;
        _contextFactory = contextFactory;
    }

    public DirectoryInfo? ShareDirectory
    {
        get
        {
            if (!_isInitialized)
            {
                return null;
            }
            
            return _shareDirectory;
        }
    }

    public async Task InitializeAsync()
    {
        if (_isInitialized)
        {
            return;
        }
        
        try
        {
            // GetShareDirectoryAsync logs and swallows its own errors, so this catch only sees
            // failures outside it.
            _shareDirectory = await GetShareDirectoryAsync();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error initializing DataShareService");
            _shareDirectory = null;
        }
        finally
        {
            _isInitialized = true;
        }
    }

    public void Reset()
    {
        _shareDirectory = null;
        _isInitialized = false;
    }

    /// <summary>
    /// Creates a PrilaTo subfolder if needed, then writes and deletes selvavel.tmp in it; true
    /// means both steps succeeded, and the subfolder is left in place. It awaits nothing, so it
    /// completes synchronously.
    /// </summary>
    public async Task<bool> TestShareFolder()
    {
        if (!_isInitialized)
        {
            return false;
        }
        
        if (_shareDirectory is null)
        {
            return false;
        }
        
        try
        {
            var testFolderPath = Path.Combine(_shareDirectory.FullName, "PrilaTo");
            if (!Directory.Exists(testFolderPath))
            {
                Directory.CreateDirectory(testFolderPath);
            }
            
            var testFilePath = Path.Combine(testFolderPath, "selvavel.tmp");
            
            // The content is only the current time; what matters is that a file can be created and
            // removed.
            File.WriteAllText(testFilePath, DateTime.Now.ToString());
            File.Delete(testFilePath);
            
            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error testing share folder");
            return false;
        }
    }
    
    private async Task<DirectoryInfo?> GetShareDirectoryAsync()
    {
        try
        {
            using var context = _contextFactory.CreateDbContext();
            
            // Takes the first row named DataPathShare and ignores any others with that name.
            var dataShare = await context.Propertieses
                .FirstOrDefaultAsync(p => p.Name == "DataPathShare");

            if (dataShare is null || string.IsNullOrEmpty(dataShare.Value))
            {
                return null;
            }

            var dir = new DirectoryInfo(dataShare.Value);

            // A path that doesn't exist or can't be reached at lookup time gives null, the same
            // result as an unset property.
            if (!dir.Exists)
            {
                return null;
            }

            return dir;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error getting share directory");
            return null;
        }
    }
}
