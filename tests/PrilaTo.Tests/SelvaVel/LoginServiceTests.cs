/*
 * Seeds three users and checks LoginService through a scoped provider. GetAllAdmins must return
 * exactly those with rightmask -1. LoginAsync must accept only a matching id and password, and
 * LoggedInUser stays null after failed attempts.
 */
using Microsoft.Extensions.DependencyInjection;
using PrilaTo.SelvaVel.Razor.Models;
using PrilaTo.SelvaVel.Razor.Services;
using PrilaTo.Tests.Helpers;

namespace PrilaTo.Tests.SelvaVel;

[Collection(HostEnvironmentCollection.Name)]
public class LoginServiceTests
{
    [Fact]
    public async Task Only_admins_are_offered_and_only_the_right_password_logs_in()
    {
        using var environment = new HostEnvironment();
        using (var context = environment.Database.CreateDbContext())
        {
            // Carla is an admin with a different password, and Bernd shares Anna's password but
            // has rightmask 7, so the admin list and the password check are tested separately.
            context.Users.AddRange(
                new User { IdUser = 1, DisplayName = "Anna", Password = environment.Crypto.Encrypt("geheim"), UserRightmask = -1 },
                new User { IdUser = 2, DisplayName = "Bernd", Password = environment.Crypto.Encrypt("geheim"), UserRightmask = 7 },
                new User { IdUser = 3, DisplayName = "Carla", Password = environment.Crypto.Encrypt("anders"), UserRightmask = -1 });
            context.SaveChanges();
        }
        using var provider = environment.Services();
        var scope = provider.CreateScope().ServiceProvider;
        scope.GetRequiredService<ConnectionSettingsService>().Initialize();
        var login = scope.GetRequiredService<LoginService>();

        // Order makes the comparison independent of the order in which the service returns the
        // admins.
        Assert.Equal(["Anna", "Carla"], (await login.GetAllAdmins()).Select(u => u.DisplayName).Order());

        Assert.False(await login.LoginAsync(1, "anders"));
        Assert.False(await login.LoginAsync(99, "geheim"));
        Assert.Null(login.LoggedInUser);

        Assert.True(await login.LoginAsync(1, "geheim"));
        Assert.Equal("Anna", login.LoggedInUser?.DisplayName);
    }
}
