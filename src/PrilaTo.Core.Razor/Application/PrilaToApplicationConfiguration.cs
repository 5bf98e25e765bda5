using PrilaTo.Core.Razor.Themes;
using MudBlazor;

namespace PrilaTo.Core.Razor.Application;

/// <summary>
/// Options bound through AddPrilaToApplication and resolved per scope as a plain object.
/// </summary>
public class PrilaToApplicationConfiguration
{
    public string ApplicationName { get; set; }= "Default Application Name";
    public Uri? WasmUri { get; set; }
    public Uri? ApiUri { get; set; }
    public Uri? ModuleUri { get; set; }
    public bool DebugMode { get; set; }

    public MudTheme DefaultTheme { get; set; } = new MinesTheme();
    /// <summary>
    /// Debug credentials default to user 2 with a one-character password.
    /// </summary>
    public int IdUserDebug { get; set; } = 2;
    public string PasswordDebug { get; set; } = "a";
}
