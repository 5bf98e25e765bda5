/*
 * Each test builds a HostEnvironment with activation, a ModuleCloud of generated modules and the
 * program's services. Manifests written through ModuleManifestService stand for installed
 * versions. The first test checks where manifests are written for each module type. The second
 * checks the states RefreshModulesAsync reports and which filter each state falls under. The third
 * renders the pages with bUnit and reads the rows, enabled buttons, chips, badge and search.
 */
using AngleSharp.Dom;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor;
using PrilaTo.SelvaVel.Razor.Enums;
using PrilaTo.SelvaVel.Razor.Services;
using PrilaTo.Shared.MinesServerCloud.Enums;
using PrilaTo.Tests.Helpers;
using AppsPage = PrilaTo.SelvaVel.Razor.Pages.Apps.Apps;
using CustomizingsPage = PrilaTo.SelvaVel.Razor.Pages.Customizings.Customizings;
using WorkflowsPage = PrilaTo.SelvaVel.Razor.Pages.Workflows.Workflows;

namespace PrilaTo.Tests.SelvaVel;

/// <summary>Module lists (J5): the cloud's modules with their states, filters and search.</summary>
[Collection(HostEnvironmentCollection.Name)]
public class CloudModuleTests
{
    /// <summary>Each row's caption with the texts of its enabled action buttons.</summary>
    public static Dictionary<string, string> Rows(IRenderedComponent<IComponent> page) =>
        page.FindAll("tr").Where(r => r.QuerySelector("td[data-label=Aktionen]") != null).ToDictionary(
            r => r.QuerySelector("h6")!.TextContent.Trim(),
            r => string.Join(",", r.QuerySelectorAll("td[data-label=Aktionen] button").Where(b => !b.HasAttribute("disabled")).Select(b => b.TextContent.Trim())));

    /// <summary>
    /// Clicks the first chip whose content text matches exactly.
    /// </summary>
    private static void Click(IRenderedComponent<IComponent> page, string chip) =>
        page.FindAll("button.mud-chip").First(c => c.QuerySelector(".mud-chip-content")!.TextContent == chip).Click();

    [Fact]
    public async Task Manifests_go_to_the_shares_PrilaTo_folder_or_the_host_programs_folder()
    {
        using var environment = new HostEnvironment();
        environment.Activate("SERVER-KEY-1");
        using var provider = environment.Services();
        var scope = provider.CreateScope().ServiceProvider;
        // The check loads the setup config, connection settings, share folder and activation,
        // which the manifest service needs to find its folders.
        await HostEnvironment.CheckAsync(scope);
        var manifests = scope.GetRequiredService<ModuleManifestService>();
        var cloud = new ModuleCloud(environment.Crypto);
        var app = cloud.Module("PrilaTo.Apps.Lager");
        var customizing = cloud.Module("Kunde.Customizing", ModuleType.Customizing);

        // From the file checks below: an app's manifest goes to share/PrilaTo/<namespace>/, and a
        // customizing's goes straight into the install path.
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
        var cloud = new ModuleCloud(environment.Crypto);
        cloud.Module("PrilaTo.Apps.Neu");
        // minors [0, 1] give versions 1.0.0 and 1.1.0. A manifest for index 1, the newest, is
        // UpToDate, and one for index 0 is UpdateAvailable.
        var aktuell = cloud.Module("PrilaTo.Apps.Aktuell", minors: [0, 1]);
        var alt = cloud.Module("PrilaTo.Apps.Alt", minors: [0, 1]);
        var ohne = cloud.Module("PrilaTo.Apps.Ohne");
        var abgelaufen = cloud.Module("PrilaTo.Apps.Abgelaufen");
        using var provider = environment.Services(cloud.Handler);
        var scope = provider.CreateScope().ServiceProvider;
        await HostEnvironment.CheckAsync(scope);
        var manifests = scope.GetRequiredService<ModuleManifestService>();
        Assert.True(manifests.CreateNewManifestFile(aktuell, aktuell.ModuleVersions[1]));
        Assert.True(manifests.CreateNewManifestFile(alt, alt.ModuleVersions[0]));
        Assert.True(manifests.CreateNewManifestFile(ohne, ohne.ModuleVersions[0]));
        Assert.True(manifests.CreateNewManifestFile(abgelaufen, abgelaufen.ModuleVersions[0]));
        // Licences change after the manifests are written. Seats 0 and an expiry of yesterday both
        // give LicenseInvalid even though the module is installed.
        ohne.ModuleInformation.LicenceInformation = cloud.Licence(seats: 0);
        abgelaufen.ModuleInformation.LicenceInformation = cloud.Licence(5, DateTime.Now.AddDays(-1));
        // The fake cloud answers module requests with 401 unless the customer key header is
        // present, so login comes before the refresh.
        Assert.True(await scope.GetRequiredService<CloudCustomerService>().LoginAsync(ModuleCloud.ApiKey));

        var states = (await scope.GetRequiredService<CloudModuleService>().RefreshModulesAsync()).ToDictionary(m => m.Namespace, m => m.State);

        Assert.Equal(ModuleListState.NotInstalled, states["PrilaTo.Apps.Neu"]);
        Assert.Equal(ModuleListState.UpToDate, states["PrilaTo.Apps.Aktuell"]);
        Assert.Equal(ModuleListState.UpdateAvailable, states["PrilaTo.Apps.Alt"]);
        Assert.Equal(ModuleListState.LicenseInvalid, states["PrilaTo.Apps.Ohne"]);
        Assert.Equal(ModuleListState.LicenseInvalid, states["PrilaTo.Apps.Abgelaufen"]);
        // Each filter maps to a single state, so modules with LicenseInvalid fall under none of
        // the three.
        string[] Filtered(ModuleFilter filter) => states.Where(s => s.Value == filter.ToModuleListState()).Select(s => s.Key).ToArray();
        Assert.Equal(["PrilaTo.Apps.Aktuell"], Filtered(ModuleFilter.Active));
        Assert.Equal(["PrilaTo.Apps.Neu"], Filtered(ModuleFilter.Inactive));
        Assert.Equal(["PrilaTo.Apps.Alt"], Filtered(ModuleFilter.UpdateAvailable));
    }

    [Fact]
    public async Task Pages_list_their_modules_with_state_buttons_filter_chips_badge_and_search()
    {
        using var environment = new HostEnvironment();
        environment.Activate("SERVER-KEY-1");
        var cloud = new ModuleCloud(environment.Crypto);
        cloud.Module("PrilaTo.Apps.Neu");
        var aktuell = cloud.Module("PrilaTo.Apps.Aktuell");
        var alt = cloud.Module("PrilaTo.Apps.Alt", minors: [0, 1]);
        var ohne = cloud.Module("PrilaTo.Apps.Ohne");
        ohne.ModuleInformation.LicenceInformation = cloud.Licence(seats: 0);
        cloud.Module("Kunde.Customizing", ModuleType.Customizing, ModulePath.SharedCustomizing);
        cloud.Module("Kunde.Workflow", ModuleType.Workflow, ModulePath.SharedCustomizing);
        // ContextAsync has already run the system check and the cloud login against this cloud's
        // handler.
        await using var ctx = await cloud.ContextAsync(environment);
        var manifests = ctx.Services.GetRequiredService<ModuleManifestService>();
        Assert.True(manifests.CreateNewManifestFile(aktuell, aktuell.ModuleVersions[0]));
        Assert.True(manifests.CreateNewManifestFile(alt, alt.ModuleVersions[0]));
        // MudBlazor components on the pages need a popover provider rendered in the same context.
        ctx.Render<MudPopoverProvider>();

        IRenderedComponent<IComponent> apps = ctx.Render<AppsPage>();

        // Rows only counts rows with an Aktionen cell. The expected buttons are: not installed
        // gives Aktivieren, up to date gives Deaktivieren, an older version gives Updaten, and an
        // invalid licence leaves no enabled button.
        apps.WaitForAssertion(() => Assert.Equal(new Dictionary<string, string>
        {
            ["PrilaTo.Apps.Neu"] = "Aktivieren", ["PrilaTo.Apps.Aktuell"] = "Deaktivieren",
            ["PrilaTo.Apps.Alt"] = "Updaten", ["PrilaTo.Apps.Ohne"] = ""
        }, Rows(apps)));
        ModuleCloud.Save("apps.html", apps.Markup);
        // Of the four apps, only Alt is in the update state, and the badge reads 1.
        Assert.Equal("1", apps.Find(".mud-badge").TextContent.Trim());
        Click(apps, "Aktiviert");
        Assert.Equal(["PrilaTo.Apps.Aktuell"], Rows(apps).Keys);
        Click(apps, "Deaktiviert");
        // Unlike the Inactive filter in the state test, the page's Deaktiviert chip also lists the
        // module with the invalid licence. Order() keeps the check independent of row order.
        Assert.Equal(["PrilaTo.Apps.Neu", "PrilaTo.Apps.Ohne"], Rows(apps).Keys.Order());
        Click(apps, "Update verfügbar");
        Assert.Equal(["PrilaTo.Apps.Alt"], Rows(apps).Keys);
        Click(apps, "Alle");
        // Alle clears the chip filter first. The lower-case "neu" still finds Neu, and
        // WaitForAssertion allows for the re-render after input.
        apps.Find("input").Input("neu");
        apps.WaitForAssertion(() => Assert.Equal(["PrilaTo.Apps.Neu"], Rows(apps).Keys));

        IRenderedComponent<IComponent> customizings = ctx.Render<CustomizingsPage>();
        // Customizings and Workflows each show only their own module type from the same cloud.
        customizings.WaitForAssertion(() => Assert.Equal(["Kunde.Customizing"], Rows(customizings).Keys));
        IRenderedComponent<IComponent> workflows = ctx.Render<WorkflowsPage>();
        workflows.WaitForAssertion(() => Assert.Equal(["Kunde.Workflow"], Rows(workflows).Keys));
    }
}
