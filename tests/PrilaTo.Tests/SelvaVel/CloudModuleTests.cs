using System.Net;
using System.Text.Json;
using Microsoft.Extensions.DependencyInjection;
using PrilaTo.SelvaVel.Razor.Enums;
using PrilaTo.SelvaVel.Razor.Models;
using PrilaTo.SelvaVel.Razor.Services;
using PrilaTo.Shared.MinesServerCloud.Dtos;
using PrilaTo.Shared.MinesServerCloud.Enums;
using PrilaTo.Tests.Helpers;

namespace PrilaTo.Tests.SelvaVel;

[Collection(HostEnvironmentCollection.Name)]
public class CloudModuleTests
{
    private static string Licence(CryptoService crypto, int seats) =>
        crypto.Encrypt(JsonSerializer.Serialize(new LicenceInformation { Seats = seats, ExpirationDate = DateTime.Now.AddYears(1) }));

    /// <summary>A cloud module with versions 1.minor.0, licensed with 5 seats.</summary>
    private static ModuleListItemDto Module(CryptoService crypto, string name, params int[] minors) => new()
    {
        GuidModule = Guid.NewGuid(),
        Namespace = name,
        Caption = name,
        ModuleInformation = new ModuleListItemInformationDto { LicenceInformation = Licence(crypto, 5) },
        ModuleVersions = minors.Select(minor => new ModuleListItemVersionDto
        {
            GuidModuleVersion = Guid.NewGuid(), VersionMajor = 1, VersionMinor = minor, Version = $"1.{minor}.0"
        }).ToList()
    };

    /// <summary>A scope whose services hold what the system check found: setup config, connection settings, share, activation.</summary>
    private static async Task<IServiceProvider> CheckedScopeAsync(ServiceProvider provider)
    {
        var scope = provider.CreateScope().ServiceProvider;
        scope.GetRequiredService<SetupConfigService>().Initialize();
        scope.GetRequiredService<ConnectionSettingsService>().Initialize();
        await scope.GetRequiredService<DataShareService>().InitializeAsync();
        await scope.GetRequiredService<ActivationInfoService>().InitializeActivationInfoAsync();
        return scope;
    }

    [Fact]
    public async Task Manifests_go_to_the_shares_PrilaTo_folder_or_the_host_programs_folder()
    {
        using var environment = new HostEnvironment();
        environment.Activate("SERVER-KEY-1");
        using var provider = environment.Services();
        var manifests = (await CheckedScopeAsync(provider)).GetRequiredService<ModuleManifestService>();
        var app = Module(environment.Crypto, "PrilaTo.Apps.Lager", 0);
        var customizing = Module(environment.Crypto, "Kunde.Customizing", 0);

        Assert.True(manifests.CreateNewManifestFile(app, app.ModuleVersions[0]));
        Assert.True(manifests.CreateNewManifestFile(customizing, customizing.ModuleVersions[0]));

        Assert.True(File.Exists(Path.Combine(environment.ShareFolder, "PrilaTo", "PrilaTo.Apps.Lager", "PrilaTo.Apps.Lager.manifest")));
        Assert.True(File.Exists(Path.Combine(environment.InstallPath, "Kunde.Customizing.manifest")));
    }

    [Fact]
    public async Task States_follow_the_installed_manifests_and_the_licence_and_reach_the_filters()
    {
        using var environment = new HostEnvironment();
        environment.Activate("SERVER-KEY-1");
        var crypto = environment.Crypto;
        ModuleListItemDto[] cloud =
        [
            Module(crypto, "PrilaTo.Apps.Neu", 0),
            Module(crypto, "PrilaTo.Apps.Aktuell", 0, 1),
            Module(crypto, "PrilaTo.Apps.Alt", 0, 1),
            Module(crypto, "PrilaTo.Apps.Ohne", 0)
        ];
        using var provider = environment.Services(new TestHandler(request => request.RequestUri!.AbsolutePath switch
        {
            "/v1/activations" => TestHandler.Json(new ActivationResponseDto { CustomerName = "Kunde", GuidCustomer = Guid.NewGuid() }),
            "/v1/ModuleListItems" => TestHandler.Json(cloud),
            _ => TestHandler.Status(HttpStatusCode.NotFound)
        }));
        var scope = await CheckedScopeAsync(provider);
        var manifests = scope.GetRequiredService<ModuleManifestService>();
        Assert.True(manifests.CreateNewManifestFile(cloud[1], cloud[1].ModuleVersions[1]));
        Assert.True(manifests.CreateNewManifestFile(cloud[2], cloud[2].ModuleVersions[0]));
        Assert.True(manifests.CreateNewManifestFile(cloud[3], cloud[3].ModuleVersions[0]));
        cloud[3].ModuleInformation.LicenceInformation = Licence(crypto, seats: 0);
        Assert.True(await scope.GetRequiredService<CloudCustomerService>().LoginAsync("api-key"));

        var states = (await scope.GetRequiredService<CloudModuleService>().RefreshModulesAsync()).ToDictionary(m => m.Namespace, m => m.State);

        Assert.Equal(ModuleListState.NotInstalled, states["PrilaTo.Apps.Neu"]);
        Assert.Equal(ModuleListState.UpToDate, states["PrilaTo.Apps.Aktuell"]);
        Assert.Equal(ModuleListState.UpdateAvailable, states["PrilaTo.Apps.Alt"]);
        Assert.Equal(ModuleListState.LicenseInvalid, states["PrilaTo.Apps.Ohne"]);
        string[] Filtered(ModuleFilter filter) => states.Where(s => s.Value == filter.ToModuleListState()).Select(s => s.Key).ToArray();
        Assert.Equal(["PrilaTo.Apps.Aktuell"], Filtered(ModuleFilter.Active));
        Assert.Equal(["PrilaTo.Apps.Neu"], Filtered(ModuleFilter.Inactive));
        Assert.Equal(["PrilaTo.Apps.Alt"], Filtered(ModuleFilter.UpdateAvailable));
    }
}
