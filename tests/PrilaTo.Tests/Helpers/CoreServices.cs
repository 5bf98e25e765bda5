/*
 * Registers the library's services against a fixed test API address, then replaces the HTTP client
 * factory so every named client goes through the given handler. SignIn answers just the
 * authentication and current-user paths that Login needs, and SignedInAsync logs user 1 in through
 * them.
 */
using Microsoft.Extensions.DependencyInjection;
using PrilaTo.Core.Razor.Extensions;
using PrilaTo.Core.Razor.Services;

namespace PrilaTo.Tests.Helpers;

/// <summary>
/// The library's services as AddPrilaToApplication registers them, with the API answered by a
/// test handler.
/// </summary>
public static class CoreServices
{
    public static readonly Uri ApiUri = new("http://api.test/");

    public static ServiceProvider Build(TestHandler handler, Action<IServiceCollection>? more = null)
    {
        var services = new ServiceCollection();
        services.AddPrilaToApplication(o =>
        {
            o.ApplicationName = "Tests";
            o.ApiUri = ApiUri;
        });
        // Registered after AddPrilaToApplication, so resolving a single IHttpClientFactory yields
        // this one, since the last registration wins.
        services.AddSingleton<IHttpClientFactory>(new TestHttpClientFactory(handler));
        // Runs after the defaults, so a test's own registrations replace them.
        more?.Invoke(services);
        return services.BuildServiceProvider();
    }

    /// <summary>Answers sign-in (any password) and the signed-in user 1; null for other requests.</summary>
    public static HttpResponseMessage? SignIn(HttpRequestMessage request) => request.RequestUri!.AbsolutePath.ToLowerInvariant() switch
    {
        "/api.ms/auth/authenticate" => TestHandler.Json(new PrilaTo.Auth.Dto.Responses.AuthenticateResponse { AccessToken = TestHandler.Token(DateTimeOffset.UtcNow.AddHours(1)), RefreshToken = "r" }),
        "/api.ms/core/users/1" => TestHandler.Json(new PrilaTo.Core.Dto.Models.UserDto { IdUser = 1, DisplayName = "Test", UserRightmask = -1 }),
        _ => null
    };

    public static async Task<ServiceProvider> SignedInAsync(TestHandler handler, Action<IServiceCollection>? more = null)
    {
        var provider = Build(handler, more);
        // Any password works, but only if the handler passes the auth paths to SignIn.
        await provider.GetRequiredService<ApiService>().Login(1, "pw", "Tests");
        return provider;
    }
}
