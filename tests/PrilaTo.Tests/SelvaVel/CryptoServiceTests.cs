/*
 * Checks CryptoService round trips, and checks that activation info written by the host
 * environment is read back through the app's services. The first test encrypts one string with the
 * default key and with the second key. It expects uppercase hex pairs joined by dashes and a
 * different result for each key. Decryption must work with or without the dashes. The second test
 * activates a server key and reads it back after the connection settings are initialized.
 */
using Microsoft.Extensions.DependencyInjection;
using PrilaTo.SelvaVel.Razor.Services;
using PrilaTo.Tests.Helpers;

namespace PrilaTo.Tests.SelvaVel;

[Collection(HostEnvironmentCollection.Name)]
public class CryptoServiceTests
{
    [Fact]
    public void Hex_values_round_trip_with_either_key()
    {
        using var crypto = new CryptoService();

        var first = crypto.Encrypt("Passwort mit Ümlaut");
        var second = crypto.Encrypt("Passwort mit Ümlaut", useCrypto2: true);

        Assert.Matches("^[0-9A-F]{2}(-[0-9A-F]{2})+$", first);
        Assert.NotEqual(first, second);
        Assert.Equal("Passwort mit Ümlaut", crypto.Decrypt(first));
        Assert.Equal("Passwort mit Ümlaut", crypto.Decrypt(first.Replace("-", "")));
        Assert.Equal("Passwort mit Ümlaut", crypto.Decrypt(second, useCrypto2: true));
    }

    [Fact]
    public async Task Base64_activation_info_is_read_back()
    {
        using var environment = new HostEnvironment();
        environment.Activate("SERVER-KEY-1", edition: "4");
        using var provider = environment.Services();
        var scope = provider.CreateScope().ServiceProvider;
        // The connection settings are initialized before the activation info is read, as the other
        // scope-based tests here also do.
        scope.GetRequiredService<ConnectionSettingsService>().Initialize();
        var activation = scope.GetRequiredService<ActivationInfoService>();

        await activation.InitializeActivationInfoAsync();

        Assert.Equal("SERVER-KEY-1", activation.ServerKey);
        Assert.Equal("L", activation.EasyjobEdition);
    }
}
