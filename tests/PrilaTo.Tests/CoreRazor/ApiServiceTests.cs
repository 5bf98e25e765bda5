/*
 * Tests ApiService's login, logout and token refresh against a fake API built by Api. The fake
 * checks the password, issues access tokens with a chosen expiry and spends each refresh token
 * once. Each test builds a provider through CoreServices.Build over that handler, so the
 * ApiService it resolves sends its requests to the fake. The _spent set is shared between the
 * handler and the assertions: its size counts the refreshes the service made, and reusing a
 * refresh token gets a 401.
 */
using System.Net;
using System.Net.Http.Json;
using Microsoft.Extensions.DependencyInjection;
using PrilaTo.Auth.Dto.Requests;
using PrilaTo.Auth.Dto.Responses;
using PrilaTo.Core.Dto.Models;
using PrilaTo.Core.Razor.Services;
using PrilaTo.Tests.Helpers;

namespace PrilaTo.Tests.CoreRazor;

public class ApiServiceTests
{
    /// <summary>
    /// Refresh tokens already spent. It is an instance field and xUnit makes a new instance for
    /// each test, so every test starts with an empty set.
    /// </summary>
    private readonly HashSet<string> _spent = new();

    /// <summary>Spends each refresh token once, as the API does, and answers a spent one with 401.</summary>
    private TestHandler Api(DateTimeOffset firstExpiry, TimeSpan? refreshedLifetime = null) => new(async request =>
    {
        var path = request.RequestUri!.AbsolutePath.ToLowerInvariant();
        if (path == "/api.ms/auth/authenticate")
        {
            var body = (await request.Content!.ReadFromJsonAsync<AuthenticateRequest>())!;
            return body.Password == "secret"
                ? TestHandler.Json(new AuthenticateResponse { AccessToken = TestHandler.Token(firstExpiry), RefreshToken = "r1" })
                : TestHandler.Status(HttpStatusCode.Unauthorized);
        }
        if (path == "/api.ms/auth/refreshaccesstoken")
        {
            var token = (await request.Content!.ReadFromJsonAsync<RefreshAccessTokenRequest>())!.RefreshToken;
            // The delay keeps a refresh request in flight for a while, so two concurrent refreshes
            // overlap before the check below.
            await Task.Delay(50);
            lock (_spent)
            {
                if (!_spent.Add(token)) return TestHandler.Status(HttpStatusCode.Unauthorized);
                // The new refresh token is numbered from the set's size. Spending r1 leaves one
                // entry and answers r2, and spending r2 answers r3. With no refreshedLifetime the
                // new access token lasts one hour from now.
                return TestHandler.Json(new AuthenticateResponse { AccessToken = TestHandler.Token(DateTimeOffset.UtcNow.Add(refreshedLifetime ?? TimeSpan.FromHours(1))), RefreshToken = "r" + (_spent.Count + 1) });
            }
        }
        if (path == "/api.ms/core/users/7")
            return TestHandler.Json(new UserDto { IdUser = 7, DisplayName = "Anna", UserRightmask = -1 });
        if (path == "/api.ms/auth/logout")
            return TestHandler.Status(HttpStatusCode.OK);
        return TestHandler.Status(HttpStatusCode.NotFound);
    });

    [Fact]
    public async Task Login_with_the_right_password_loads_the_user_and_a_wrong_one_is_refused()
    {
        using var provider = CoreServices.Build(Api(DateTimeOffset.UtcNow.AddHours(1)));
        var api = provider.GetRequiredService<ApiService>();

        // The fake answers a wrong password with 401, and Login then gives null and leaves the
        // service logged out.
        Assert.Null(await api.Login(7, "wrong", "Tests"));
        Assert.False(api.IsLoggedIn);

        Assert.NotNull(await api.Login(7, "secret", "Tests"));
        Assert.True(api.IsLoggedIn);
        // UserRightmask -1 has every bit set, which the service has to read as an admin.
        Assert.True(api.IsAdmin);
        Assert.Equal("Anna", api.GetUserDisplayNameFromClaims());

        var loggedOut = false;
        api.OnLogout += (_, _) => loggedOut = true;
        Assert.True(await api.Logout());
        Assert.True(loggedOut);
        Assert.False(api.IsLoggedIn);
    }

    [Fact]
    public async Task An_expired_token_is_refreshed_once_and_the_new_expiry_holds()
    {
        // The first access token expired five minutes ago, so the first authorised request after
        // the login has to refresh it.
        var handler = Api(DateTimeOffset.UtcNow.AddMinutes(-5));
        using var provider = CoreServices.Build(handler);
        var api = provider.GetRequiredService<ApiService>();

        // The login itself reads the user with the expired token, which refreshes it.
        Assert.NotNull(await api.Login(7, "secret", "Tests"));
        await api.GetAsync<UserDto>("api.ms/core/users/7");
        await api.GetAsync<UserDto>("api.ms/core/users/7");

        // One spent token means exactly one refresh. The refreshed token lasts an hour, so the two
        // later reads reuse it instead of refreshing again.
        Assert.Equal(1, _spent.Count);
        Assert.Equal("Bearer", handler.Requests.Last().Headers.Authorization!.Scheme);
    }

    [Fact]
    public async Task Two_checks_at_once_after_the_expiry_keep_the_session()
    {
        // The token expires two seconds after it is issued, and the wait below runs past that, so
        // both checks find it expired at the same time.
        using var provider = CoreServices.Build(Api(DateTimeOffset.UtcNow.AddSeconds(2)));
        var api = provider.GetRequiredService<ApiService>();
        Assert.NotNull(await api.Login(7, "secret", "Tests"));
        var loggedOut = false;
        api.OnLogout += (_, _) => loggedOut = true;
        await Task.Delay(TimeSpan.FromSeconds(2.1));

        // Both checks run concurrently. If each of them spent r1, one would get a 401 from the
        // handler, which would show up below as false or as a logout.
        var checks = await Task.WhenAll(api.IsLoggedInAsync(), api.IsLoggedInAsync());

        Assert.Equal([true, true], checks);
        Assert.False(loggedOut);
    }

    [Fact]
    public async Task A_login_on_the_renderer_does_not_block_on_a_refresh_that_leaves_the_token_expired()
    {
        // The API's clock is behind: the tokens it issues are expired here already.
        using var provider = CoreServices.Build(Api(DateTimeOffset.UtcNow.AddMinutes(-5), TimeSpan.FromMinutes(-5)));
        var api = provider.GetRequiredService<ApiService>();
        // A default Dispatcher takes the renderer's place, so Login runs on it the way a
        // component's call would.
        var dispatcher = Microsoft.AspNetCore.Components.Dispatcher.CreateDefault();

        // WaitAsync bounds the wait at ten seconds, so a Login that blocks on the dispatcher fails
        // the test instead of hanging it. The refreshed tokens here are expired as well.
        var login = await Task.Run(() => dispatcher.InvokeAsync(() => api.Login(7, "secret", "Tests"))).WaitAsync(TimeSpan.FromSeconds(10));

        Assert.NotNull(login);
        Assert.Equal("Anna", api.GetUserDisplayNameFromClaims());
    }
}
