/*
 * Exposes application settings read once from IOptions at construction, and each property forwards
 * to that stored configuration. LoggedInUser is a plain settable property that nothing here keeps
 * in step with ApiService.
 */
using Microsoft.Extensions.Options;
using PrilaTo.Core.Razor.Application;
using MudBlazor;
using PrilaTo.Core.Dto.Models;

namespace PrilaTo.Core.Razor.Services;

public class ApplicationService
{
    private readonly PrilaToApplicationConfiguration _configuration;

    public string ApplicationName => _configuration.ApplicationName;
    public Uri WasmUri => _configuration.WasmUri;
    public Uri ApiUri => _configuration.ApiUri;
    public Uri ModuleUri => _configuration.ModuleUri;
    public MudTheme DefaultTheme => _configuration.DefaultTheme;
    public bool DebugMode => _configuration.DebugMode;
    public int IdUserDebug => _configuration.IdUserDebug;
    public string PasswordDebug => _configuration.PasswordDebug;

    [Obsolete("Use ApiService.LoggedInUser instead")]
    public UserDto? LoggedInUser { get; set; }

    public ApplicationService(IOptions<PrilaToApplicationConfiguration> configuration)
    {
        // IOptions<T>.Value is not reloaded, so later configuration changes are not seen here.
        _configuration = configuration.Value;
    }
}
