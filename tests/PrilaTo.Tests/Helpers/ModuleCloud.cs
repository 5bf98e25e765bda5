using System.IO.Compression;
using System.Net;
using System.Text.Json;
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using PrilaTo.Core.Razor.Extensions;
using PrilaTo.SelvaVel.Razor.Models;
using PrilaTo.SelvaVel.Razor.Services;
using PrilaTo.Shared.MinesServerCloud.Dtos;
using PrilaTo.Shared.MinesServerCloud.Enums;

namespace PrilaTo.Tests.Helpers;

/// <summary>
/// The module cloud as it answers a paying customer: activation, ModuleListItems,
/// ModuleListItems/Defaults and the module files (zips with a top-level &lt;Namespace&gt;/ folder),
/// with licence information encrypted with the development key.
/// </summary>
public class ModuleCloud
{
    public const string ApiKey = "customer-api-key";
    private readonly CryptoService _crypto;

    public ModuleCloud(CryptoService crypto)
    {
        _crypto = crypto;
        Handler = new TestHandler(Answer);
    }

    public TestHandler Handler { get; }
    public List<ModuleListItemDto> Modules { get; } = [];
    public List<ModuleListItemDto> Defaults { get; } = [];
    public Dictionary<Guid, byte[]> Files { get; } = [];

    public string Licence(int seats, DateTime? expires = null) =>
        _crypto.Encrypt(JsonSerializer.Serialize(new LicenceInformation { Seats = seats, ExpirationDate = expires ?? DateTime.Now.AddYears(1) }));

    /// <summary>
    /// A listed module with 5 seats and versions 1.minor.0; each version has one file for the base
    /// path whose zip holds &lt;Namespace&gt;/bin/&lt;Namespace&gt;.txt with the version.
    /// </summary>
    public ModuleListItemDto Module(string name, ModuleType type = ModuleType.App, ModulePath basePath = ModulePath.SharedModule, params int[] minors)
    {
        var module = new ModuleListItemDto
        {
            GuidModule = Guid.NewGuid(), Namespace = name, Caption = name, ModuleType = type,
            ModuleInformation = new ModuleListItemInformationDto { LicenceInformation = Licence(5) }
        };
        foreach (var minor in minors.DefaultIfEmpty(0))
        {
            var version = new ModuleListItemVersionDto { GuidModuleVersion = Guid.NewGuid(), VersionMajor = 1, VersionMinor = minor, Version = $"1.{minor}.0" };
            var file = new ModuleListItemFileDto { GuidModuleFile = Guid.NewGuid(), GuidModuleVersion = version.GuidModuleVersion, BasePath = basePath };
            using var stream = new MemoryStream();
            using (var zip = new ZipArchive(stream, ZipArchiveMode.Create))
            {
                zip.CreateEntry(name + "/bin/");
                using var writer = new StreamWriter(zip.CreateEntry($"{name}/bin/{name}.txt").Open());
                writer.Write(version.Version);
            }
            Files[file.GuidModuleFile] = stream.ToArray();
            version.Files.Add(file);
            module.ModuleVersions.Add(version);
        }
        Modules.Add(module);
        return module;
    }

    /// <summary>
    /// For a short run from behind the check: saves rendered markup into the folder that
    /// PRILATO_MARKUP names, when it is set.
    /// </summary>
    public static void Save(string name, string markup)
    {
        if (Environment.GetEnvironmentVariable("PRILATO_MARKUP") is { Length: > 0 } folder)
        {
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, name), markup);
        }
    }

    private HttpResponseMessage Answer(HttpRequestMessage request)
    {
        var path = request.RequestUri!.AbsolutePath;
        if (path == "/v1/activations")
        {
            return TestHandler.Json(new ActivationResponseDto { CustomerName = "Kunde", GuidCustomer = Guid.NewGuid() });
        }
        if (!request.Headers.TryGetValues("ApiKey", out var key) || key.Single() != ApiKey)
        {
            return TestHandler.Status(HttpStatusCode.Unauthorized);
        }
        if (path.StartsWith("/v1/ModuleListItemFiles/") && Files.TryGetValue(Guid.Parse(path[24..]), out var bytes))
        {
            return new HttpResponseMessage(HttpStatusCode.OK) { Content = new ByteArrayContent(bytes) };
        }
        return path switch
        {
            "/v1/ModuleListItems" => TestHandler.Json(Modules),
            "/v1/ModuleListItems/Defaults" => TestHandler.Json(Defaults),
            _ => TestHandler.Status(HttpStatusCode.NotFound)
        };
    }

    /// <summary>
    /// A bUnit context with the services as MauiProgram registers them, after the system check and
    /// the customer's cloud login.
    /// </summary>
    public async Task<BunitContext> ContextAsync(HostEnvironment environment)
    {
        var ctx = new BunitContext();
        ctx.JSInterop.Mode = JSRuntimeMode.Loose;
        environment.AddServices(ctx.Services, Handler);
        await HostEnvironment.CheckAsync(ctx.Services);
        Assert.True(await ctx.Services.GetRequiredService<CloudCustomerService>().LoginAsync(ApiKey));
        return ctx;
    }
}
