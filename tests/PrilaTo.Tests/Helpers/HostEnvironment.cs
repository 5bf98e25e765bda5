using System.Net;
using System.Reflection;
using System.Reflection.Emit;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.AspNetCore.Components.WebView.Maui;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Logging;
using PrilaTo.SelvaVel.Maui;
using PrilaTo.SelvaVel.Razor.DataAccess;
using PrilaTo.SelvaVel.Razor.Helpers;
using PrilaTo.SelvaVel.Razor.Models;
using PrilaTo.SelvaVel.Razor.Services;
using PrilaTo.Stubs.EasyjobDatabase;

namespace PrilaTo.Tests.Helpers;

/// <summary>
/// Tests that set up a host-program environment change XDG_DATA_HOME, so they run one at a time.
/// </summary>
[CollectionDefinition(Name, DisableParallelization = true)]
public class HostEnvironmentCollection
{
    public const string Name = "HostEnvironment";
}

/// <summary>
/// The User and Properties tables of the host program's database, in a SQLite file as the start's
/// database stand-in has them.
/// </summary>
public sealed class SqliteEasyjobFactory : IDbContextFactory<EasyjobContext>, IDisposable
{
    public SqliteEasyjobFactory(string file)
    {
        File = file;
        using var context = SqliteEasyjobContextFactory.Open(file, SqliteOpenMode.ReadWriteCreate);
        context.Database.EnsureCreated();
    }

    public string File { get; }

    public EasyjobContext CreateDbContext() => SqliteEasyjobContextFactory.Open(File, SqliteOpenMode.ReadWrite);

    public void Dispose() => SqliteConnection.ClearAllPools();
}

/// <summary>
/// A throwaway host-program environment where 008's services look for it: setupconfig.xml and
/// ConnectionSettings.xml under XDG_DATA_HOME, an easyjob.exe of a given version, the share folder
/// (DataPathShare) and the database (DatabaseVersion). Services come as MauiProgram registers them.
/// </summary>
public sealed class HostEnvironment : IDisposable
{
    private readonly string? _dataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
    private WebApplication? _webApp;

    public string Root { get; } = Directory.CreateTempSubdirectory("prilato-").FullName;
    public string InstallPath => Path.Combine(Root, "easyjob");
    public string ShareFolder => Path.Combine(Root, "share");
    public SqliteEasyjobFactory Database { get; }
    public CryptoService Crypto { get; } = new();

    public HostEnvironment()
    {
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Root, "data"));
        Directory.CreateDirectory(Path.Combine(Root, "data"));
        Directory.CreateDirectory(InstallPath);
        Directory.CreateDirectory(ShareFolder);
        Database = new SqliteEasyjobFactory(Path.Combine(Root, "easyjob6.db"));
        File.WriteAllText(SettingsFile("setupconfig.xml"),
            $"<InstallConfig><Parameters><Parameter Name=\"InstallPath\">{InstallPath}</Parameter></Parameters></InstallConfig>");
        WriteConnectionSettings(Database.File);
        WriteEasyjobExe("6.0.0");
        SetProperty("DatabaseVersion", "6.0.4");
        SetProperty("DataPathShare", ShareFolder);
    }

    /// <summary>ConnectionSettings.xml whose Database (Initial Catalog) names the SQLite file.</summary>
    public void WriteConnectionSettings(string database) => File.WriteAllText(SettingsFile("ConnectionSettings.xml"),
        "<configuration><Data.ConnectionSettings><XmlSerializerSection><ConnectionSettings><Server>localhost</Server>" +
        $"<Database>{database}</Database><TimeOut>5</TimeOut><User>sa</User><EncryptedPassword>{Crypto.Encrypt("sa")}</EncryptedPassword>" +
        "</ConnectionSettings></XmlSerializerSection></Data.ConnectionSettings></configuration>");

    /// <summary>The code's backslash path is one file name on Linux.</summary>
    public string SettingsFile(string name) => Path.Combine(Root, "data", @"protonic software\easyjob 6\" + name);

    /// <summary>A .NET assembly whose informational version FileVersionInfo reads as ProductVersion.</summary>
    public void WriteEasyjobExe(string version)
    {
        var assembly = new PersistedAssemblyBuilder(new AssemblyName("easyjob"), typeof(object).Assembly);
        assembly.SetCustomAttribute(new CustomAttributeBuilder(
            typeof(AssemblyInformationalVersionAttribute).GetConstructor([typeof(string)])!, [version]));
        assembly.DefineDynamicModule("easyjob");
        assembly.Save(Path.Combine(InstallPath, "easyjob.exe"));
    }

    /// <summary>Sets a row of the Properties table; null removes it.</summary>
    public void SetProperty(string name, string? value)
    {
        using var context = Database.CreateDbContext();
        context.Propertieses.RemoveRange(context.Propertieses.Where(p => p.Name == name));
        if (value != null)
        {
            context.Propertieses.Add(new Properties { Name = name, Value = value });
        }
        context.SaveChanges();
    }

    /// <summary>Stores the activation info as the host program does: encrypted and base64.</summary>
    public void Activate(string serverKey, string edition = "3")
    {
        var xml = $"<Activation><easyjob><Version>6</Version><ServerKey>{serverKey}</ServerKey></easyjob>" +
                  $"<License><Options><Option Name=\"Edition\"><Val>{edition}</Val></Option></Options></License></Activation>";
        SetProperty("ActivateInfo", Convert.ToBase64String(Convert.FromHexString(Crypto.Encrypt(xml).Replace("-", ""))));
    }

    /// <summary>Starts the host program's WebApp on 127.0.0.1, under a path if given, and returns its address.</summary>
    public async Task<string> StartWebAppAsync(string path = "")
    {
        var builder = WebApplication.CreateSlimBuilder();
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        builder.Logging.ClearProviders();
        _webApp = builder.Build();
        _webApp.MapGet(path + "/api.json/Common/GetGlobalWebSettings", () => Results.Ok());
        await _webApp.StartAsync();
        return _webApp.Urls.First() + path + "/";
    }

    /// <summary>008's services as MauiProgram registers them; the cloud is answered by the handler.</summary>
    public ServiceProvider Services(HttpMessageHandler? cloud = null)
    {
        var services = new ServiceCollection();
        services.AddLogging();
        AddServices(services, cloud);
        return services.BuildServiceProvider();
    }

    /// <summary>
    /// The same into a given collection, e.g. a bUnit context's services: those that the program's
    /// own start (MauiProgram) registers after AddMauiBlazorWebView, as the host takes them, with
    /// the cloud answered by the handler and the database on the start's SQLite stand-in.
    /// </summary>
    public void AddServices(IServiceCollection services, HttpMessageHandler? cloud = null)
    {
        MauiProgram.CreateMauiApp();
        foreach (var service in BlazorWebViewServiceCollectionExtensions.Services!.Skip(BlazorWebViewServiceCollectionExtensions.Count))
            services.Add(service);
        services.Replace(ServiceDescriptor.Singleton<IHttpClientFactory>(new TestHttpClientFactory(cloud ?? new TestHandler(_ => TestHandler.Status(HttpStatusCode.NotFound)))));
        services.Replace(ServiceDescriptor.Scoped<IDbContextFactory<EasyjobContext>, SqliteEasyjobContextFactory>());
    }

    /// <summary>Has the scope's services hold what the system check finds: setup config, connection settings, share, activation.</summary>
    public static async Task CheckAsync(IServiceProvider scope)
    {
        scope.GetRequiredService<SetupConfigService>().Initialize();
        scope.GetRequiredService<ConnectionSettingsService>().Initialize();
        await scope.GetRequiredService<DataShareService>().InitializeAsync();
        await scope.GetRequiredService<ActivationInfoService>().InitializeActivationInfoAsync();
    }

    public void Dispose()
    {
        if (_webApp != null)
        {
            _webApp.StopAsync().Wait();
            _webApp.DisposeAsync().AsTask().Wait();
        }
        Database.Dispose();
        Crypto.Dispose();
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", _dataHome);
        Directory.Delete(Root, true);
    }
}
