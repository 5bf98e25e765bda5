/*
 * Writes module manifests into several folders and checks which ones ModuleInformationService
 * lists after the system check. Manifest stores the module's facts as JSON encrypted with the
 * environment's CryptoService inside the manifest's ModuleInformation. The expected result shows
 * that a manifest counts only in certain folders, only when its server key matches the activation,
 * and only while its expiry date has not passed.
 */
using System.Text.Json;
using Microsoft.Extensions.DependencyInjection;
using PrilaTo.SelvaVel.Razor.Models;
using PrilaTo.SelvaVel.Razor.Services;
using PrilaTo.Tests.Helpers;

namespace PrilaTo.Tests.SelvaVel;

/// <summary>Installed modules found from their manifests (J8).</summary>
[Collection(HostEnvironmentCollection.Name)]
public class ModuleDetectionTests
{
    private static void Manifest(HostEnvironment environment, string path, string serverKey = "SERVER-KEY-1", int expiresInDays = 30)
    {
        // The file name without its extension becomes both the namespace and the caption, and the
        // assertion compares the namespace.
        var name = Path.GetFileNameWithoutExtension(path);
        var information = JsonSerializer.Serialize(new ModuleInformation
        {
            Namespace = name, GuidModule = Guid.NewGuid(), GuidModuleVersion = Guid.NewGuid(), ServerKey = serverKey,
            ExpirationDate = DateTime.Now.AddDays(expiresInDays), Seats = 5
        });
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        File.WriteAllText(path, JsonSerializer.Serialize(new ModuleManifest
        {
            Caption = name, Version = "1.0.0", Installed = DateTime.Now, ModuleInformation = environment.Crypto.Encrypt(information)
        }));
    }

    [Fact]
    public async Task Manifests_count_from_the_shares_PrilaTo_folder_recursively_and_the_host_folders_top_level_for_this_server_unexpired()
    {
        using var environment = new HostEnvironment();
        environment.Activate("SERVER-KEY-1");
        var prilaTo = Path.Combine(environment.ShareFolder, "PrilaTo");
        // Tief lies two levels below the share's PrilaTo folder and Oben at the top of the install
        // path; only these two must be listed. Unten below the install path, Anders in the PrilaTo
        // folder, Fremd with another server key and Abgelaufen, expired a day ago, must not be.
        Manifest(environment, Path.Combine(prilaTo, "PrilaTo.Apps.Tief", "sub", "PrilaTo.Apps.Tief.manifest"));
        Manifest(environment, Path.Combine(environment.InstallPath, "Kunde.Oben.manifest"));
        Manifest(environment, Path.Combine(environment.InstallPath, "sub", "Kunde.Unten.manifest"));
        Manifest(environment, Path.Combine(prilaTo, "Kunde.Anders.manifest"));
        Manifest(environment, Path.Combine(prilaTo, "PrilaTo.Apps.Fremd.manifest"), serverKey: "SERVER-KEY-2");
        Manifest(environment, Path.Combine(environment.InstallPath, "Kunde.Abgelaufen.manifest"), expiresInDays: -1);
        using var provider = environment.Services();
        var scope = provider.CreateScope().ServiceProvider;
        await HostEnvironment.CheckAsync(scope);

        var installed = scope.GetRequiredService<ModuleInformationService>().ModuleInformations;

        // The expected order is the service's own order, not sorted here.
        Assert.Equal(["Kunde.Oben", "PrilaTo.Apps.Tief"], installed.Select(m => m.Namespace));
    }
}
