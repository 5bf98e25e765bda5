#if MAUI
using PrilaTo.Core.Razor.Services;

namespace PrilaTo.Core.Maui.Services;

public class FolderOpenerService : IFolderOpenerService
{
    private readonly MsLoggingService<FolderOpenerService> _msLoggingService;

    public FolderOpenerService(MsLoggingService<FolderOpenerService> msLoggingService)
    {
        _msLoggingService = msLoggingService;
    }

    public async Task OpenFolderAsync(string path)
    {
        try
        {
            if (string.IsNullOrWhiteSpace(path))
                return;

            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo
            {
                FileName = "explorer.exe",
                Arguments = $"\"{path.Replace("\"", string.Empty)}\"",
                UseShellExecute = true
            });
        }
        catch (Exception ex)
        {
            await _msLoggingService.ErrorAsync("Error opening folder", ex);
        }
    }
}
#endif
