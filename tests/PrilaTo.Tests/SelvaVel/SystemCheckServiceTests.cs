/*
 * Runs SystemCheckService against a HostEnvironment and checks its four steps: easyjob, database,
 * share and web app. CheckAsync records which step is running each time SystemCheckChanged fires.
 * A good setup must yield the four steps in order. Each broken input must fail at its own step,
 * with the earlier steps passed and the later ones idle.
 */
using Microsoft.Extensions.DependencyInjection;
using PrilaTo.Core.Razor.Wizard.Enums;
using PrilaTo.SelvaVel.Razor.Enums;
using PrilaTo.SelvaVel.Razor.Services;
using PrilaTo.Tests.Helpers;

namespace PrilaTo.Tests.SelvaVel;

[Collection(HostEnvironmentCollection.Name)]
public class SystemCheckServiceTests
{
    /// <summary>Runs the check as "/" does and records the order in which the steps ran.</summary>
    private static async Task<(SystemCheckService Check, List<string> Order)> CheckAsync(HostEnvironment environment)
    {
        using var provider = environment.Services();
        // The provider is disposed when CheckAsync returns, yet the check's state properties are
        // still read afterwards.
        var check = provider.CreateScope().ServiceProvider.GetRequiredService<SystemCheckService>();
        var order = new List<string>();
        check.SystemCheckChanged += (_, _) =>
        {
            // The first step found Running names the current step; with none running, the event
            // adds nothing.
            var running = check.EasyjobState == TestState.Running ? "easyjob"
                : check.DbState == TestState.Running ? "database"
                : check.ShareState == TestState.Running ? "share"
                : check.WebAppState == TestState.Running ? "webapp" : null;
            // The event can fire several times during one step, so a name is added only when it
            // differs from the last one recorded.
            if (running != null && order.LastOrDefault() != running) order.Add(running);
        };
        await check.CheckSystemAsync();
        return (check, order);
    }

    private static TestState[] Steps(SystemCheckService check) => [check.EasyjobState, check.DbState, check.ShareState, check.WebAppState];

    [Fact]
    public async Task On_good_input_each_step_passes_in_order()
    {
        using var environment = new HostEnvironment();
        // A WebApp under a path, given without a trailing slash.
        environment.SetProperty("WebApp.Url", (await environment.StartWebAppAsync("/easyjob")).TrimEnd('/'));

        var (check, order) = await CheckAsync(environment);

        Assert.Equal(["easyjob", "database", "share", "webapp"], order);
        Assert.Equal(TestState.Passed, check.SystemTestState);
        Assert.Equal(SystemCheckError.None, check.SystemCheckError);
        Assert.All(Steps(check), state => Assert.Equal(TestState.Passed, state));
    }

    /// <summary>
    /// Each row holds the broken input, the expected error and the index of the failing step in
    /// Steps: 0 easyjob, 1 database, 2 share, 3 web app.
    /// </summary>
    public static TheoryData<string, SystemCheckError, int> BrokenInputs => new()
    {
        { "no setupconfig.xml", SystemCheckError.InstallationPathNotFound, 0 },
        { "easyjob.exe of version 5", SystemCheckError.UnsupportedVersion, 0 },
        { "no ConnectionSettings.xml", SystemCheckError.ConnectionSettingsNotFound, 0 },
        { "a catalog with no database file", SystemCheckError.DatabaseConnectionError, 1 },
        { "no DatabaseVersion", SystemCheckError.DatabaseConnectionError, 1 },
        { "no share folder", SystemCheckError.SharedFolderError, 2 },
        { "a WebApp.Url nobody answers", SystemCheckError.WebAppUriError, 3 },
    };

    [Theory]
    [MemberData(nameof(BrokenInputs))]
    public async Task A_broken_input_stops_the_check_at_its_step_with_its_error(string broken, SystemCheckError error, int failedStep)
    {
        using var environment = new HostEnvironment();
        var webApp = await environment.StartWebAppAsync();
        environment.SetProperty("WebApp.Url", webApp);
        switch (broken)
        {
            // Each case removes or spoils one input that HostEnvironment set up for a passing
            // check.
            case "no setupconfig.xml": File.Delete(environment.SettingsFile("setupconfig.xml")); break;
            case "easyjob.exe of version 5": environment.WriteEasyjobExe("5.4.2"); break;
            case "no ConnectionSettings.xml": File.Delete(environment.SettingsFile("ConnectionSettings.xml")); break;
            case "a catalog with no database file": environment.WriteConnectionSettings(Path.Combine(environment.Root, "none.db")); break;
            case "no DatabaseVersion": environment.SetProperty("DatabaseVersion", null); break;
            case "no share folder": Directory.Delete(environment.ShareFolder); break;
            // The default case is the unanswered WebApp.Url, a path appended to the running web
            // app.
            default: environment.SetProperty("WebApp.Url", webApp + "nowhere/"); break;
        }

        var (check, _) = await CheckAsync(environment);

        Assert.Equal(error, check.SystemCheckError);
        Assert.Equal(TestState.Failed, check.SystemTestState);
        // For example, failedStep 1 gives [Passed, Failed, Idle, Idle]; 3 - failedStep counts the
        // idle steps after the failed one.
        TestState[] expected = [.. Enumerable.Repeat(TestState.Passed, failedStep), TestState.Failed, .. Enumerable.Repeat(TestState.Idle, 3 - failedStep)];
        Assert.Equal(expected, Steps(check));
    }
}
