/*
 * Installs modules from a ModuleCloud served to the app and checks the files, manifest and restart
 * flag that result. Open renders the Apps page together with the popover and dialog providers. It
 * waits until the module's row offers the expected button, clicks it, then clicks Installieren in
 * the wizard dialog; each test then waits for the success or failure view. ClickRowButton and
 * ClickButton are also used by ModuleUninstallTests.
 */
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor;
using PrilaTo.SelvaVel.Razor.Services;
using PrilaTo.Shared.MinesServerCloud.Dtos;
using PrilaTo.Shared.MinesServerCloud.Enums;
using PrilaTo.Tests.Helpers;
using AppsPage = PrilaTo.SelvaVel.Razor.Pages.Apps.Apps;
using InstallerWizard = PrilaTo.SelvaVel.Razor.Installer.Installer;

namespace PrilaTo.Tests.SelvaVel;

/// <summary>Install, update and the defaults through the Installer wizard (J6).</summary>
[Collection(HostEnvironmentCollection.Name)]
public class ModuleInstallTests
{
    /// <summary>
    /// Finds the table row whose h6 text equals caption and clicks the button in it with exactly
    /// that text; First throws when either is missing, which fails the test.
    /// </summary>
    public static void ClickRowButton(IRenderedComponent<IComponent> page, string caption, string button) =>
        page.FindAll("tr").First(r => r.QuerySelector("h6")?.TextContent.Trim() == caption)
            .QuerySelectorAll("button").First(b => b.TextContent.Trim() == button).Click();

    /// <summary>Waits for the button whose text (after its icon's) ends in the given text and clicks it.</summary>
    public static void ClickButton(IRenderedComponent<IComponent> view, string button)
    {
        AngleSharp.Dom.IElement? found = null;
        // found is assigned inside the assertion, so the element from the successful attempt is
        // the one clicked once the wait ends.
        view.WaitForAssertion(() => Assert.NotNull(found = view.FindAll("button").FirstOrDefault(b => b.TextContent.Trim().EndsWith(button))));
        found!.Click();
    }

    /// <summary>The Apps page in a context with the dialog provider; the row's button opens the wizard.</summary>
    private static (IRenderedComponent<IComponent> Apps, IRenderedComponent<IComponent> Dialogs) Open(BunitContext ctx, string caption, string button)
    {
        ctx.Render<MudPopoverProvider>();
        // The dialog provider is where the wizard appears, so it is rendered before the page and
        // returned for the assertions.
        IRenderedComponent<IComponent> dialogs = ctx.Render<MudDialogProvider>();
        IRenderedComponent<IComponent> apps = ctx.Render<AppsPage>();
        // Rows maps each caption to its button text; waiting for the expected text confirms that
        // the page has loaded the list and the module's state.
        apps.WaitForAssertion(() => Assert.Equal(button, CloudModuleTests.Rows(apps)[caption]));
        ClickRowButton(apps, caption, button);
        ClickButton(dialogs, "Installieren");
        return (apps, dialogs);
    }

    /// <summary>
    /// Reads the text file the module installs into its bin folder; its content is the version,
    /// such as "1.1.0" for the newest of minors 0 and 1.
    /// </summary>
    private static string Installed(HostEnvironment environment, ModuleListItemDto module) =>
        File.ReadAllText(Path.Combine(environment.ShareFolder, "PrilaTo", module.Namespace, "bin", module.Namespace + ".txt"));

    [Fact]
    public async Task Install_from_the_Apps_page_extracts_the_newest_version_writes_manifest_and_restart_flag()
    {
        using var environment = new HostEnvironment();
        environment.Activate("SERVER-KEY-1");
        var cloud = new ModuleCloud(environment.Crypto);
        // minors [0, 1] offers versions 1.0.0 and 1.1.0, and the wizard is expected to take the
        // higher one.
        var lager = cloud.Module("PrilaTo.Apps.Lager", minors: [0, 1]);
        await using var ctx = await cloud.ContextAsync(environment);

        var (apps, dialogs) = Open(ctx, "PrilaTo.Apps.Lager", "Aktivieren");

        dialogs.WaitForAssertion(() => Assert.Contains("Modul erfolgreich installiert", dialogs.Markup));
        ModuleCloud.Save("installer-success.html", dialogs.Markup);
        Assert.Equal("1.1.0", Installed(environment, lager));
        Assert.True(File.Exists(Path.Combine(environment.ShareFolder, "PrilaTo", lager.Namespace, lager.Namespace + ".manifest")));
        Assert.Equal("1", ctx.Services.GetRequiredService<PropertiesService>().GetProperties("PrilaTo.SelvaVel.ApiNeedsRestart")?.Value);
        ClickButton(dialogs, "Fertigstellen");
        apps.WaitForAssertion(() => Assert.Equal("Deaktivieren", CloudModuleTests.Rows(apps)["PrilaTo.Apps.Lager"]));
        // A fresh list from CloudModuleService must report the module as UpToDate, matching the
        // newest version just installed.
        var listed = await ctx.Services.GetRequiredService<CloudModuleService>().RefreshModulesAsync();
        Assert.Equal(ModuleListState.UpToDate, listed.Single().State);
    }

    [Fact]
    public async Task Update_replaces_the_older_version()
    {
        using var environment = new HostEnvironment();
        environment.Activate("SERVER-KEY-1");
        var cloud = new ModuleCloud(environment.Crypto);
        var lager = cloud.Module("PrilaTo.Apps.Lager", minors: [0, 1]);
        await using var ctx = await cloud.ContextAsync(environment);
        // Installs the older version directly through InstallService, so the page offers Updaten
        // instead of Aktivieren.
        Assert.True(await ctx.Services.GetRequiredService<InstallService>().InstallModuleVersion(lager, lager.ModuleVersions[0]));
        Assert.Equal("1.0.0", Installed(environment, lager));

        var (apps, dialogs) = Open(ctx, "PrilaTo.Apps.Lager", "Updaten");

        dialogs.WaitForAssertion(() => Assert.Contains("Modul erfolgreich installiert", dialogs.Markup));
        Assert.Equal("1.1.0", Installed(environment, lager));
        // Single throws unless exactly one module information remains, and that one must name the
        // newer version, so the old manifest was replaced rather than joined by a second one.
        Assert.Equal(lager.ModuleVersions[1].GuidModuleVersion,
            ctx.Services.GetRequiredService<ModuleInformationService>().ModuleInformations.Single().GuidModuleVersion);
        ClickButton(dialogs, "Fertigstellen");
        apps.WaitForAssertion(() => Assert.Equal("Deaktivieren", CloudModuleTests.Rows(apps)["PrilaTo.Apps.Lager"]));
    }

    [Fact]
    public async Task A_failing_download_ends_in_the_error_view_and_leaves_no_manifest()
    {
        using var environment = new HostEnvironment();
        environment.Activate("SERVER-KEY-1");
        var cloud = new ModuleCloud(environment.Crypto);
        var lager = cloud.Module("PrilaTo.Apps.Lager");
        // Removing the version's first file from the cloud makes its download fail during the
        // install.
        cloud.Files.Remove(lager.ModuleVersions[0].Files[0].GuidModuleFile);
        await using var ctx = await cloud.ContextAsync(environment);

        var (apps, dialogs) = Open(ctx, "PrilaTo.Apps.Lager", "Aktivieren");

        dialogs.WaitForAssertion(() => Assert.Contains("Installation fehlgeschlagen", dialogs.Markup));
        // No manifest anywhere under Root and no restart property show that the failed install
        // left nothing the detection would pick up.
        Assert.Empty(Directory.GetFiles(environment.Root, "*.manifest", SearchOption.AllDirectories));
        Assert.Null(ctx.Services.GetRequiredService<PropertiesService>().GetProperties("PrilaTo.SelvaVel.ApiNeedsRestart"));
        ClickButton(dialogs, "Schließen");
        dialogs.WaitForAssertion(() => Assert.DoesNotContain("Installation fehlgeschlagen", dialogs.Markup));
        Assert.Equal("Aktivieren", CloudModuleTests.Rows(apps)["PrilaTo.Apps.Lager"]);
    }

    [Fact]
    public async Task The_wizard_without_a_module_installs_each_default_at_its_newest_version()
    {
        using var environment = new HostEnvironment();
        environment.Activate("SERVER-KEY-1");
        var cloud = new ModuleCloud(environment.Crypto);
        // PrilaTo.Basis lists minors 1 then 0, so the newest must be chosen by value, not by
        // position; Kunde.Basis is a customizing module that ends up under the share's Customizing
        // folder.
        cloud.Defaults.Add(cloud.Module("PrilaTo.Basis", minors: [1, 0]));
        cloud.Defaults.Add(cloud.Module("Kunde.Basis", ModuleType.Customizing, ModulePath.SharedCustomizing, 0, 2));
        await using var ctx = await cloud.ContextAsync(environment);
        IRenderedComponent<IComponent> wizard = ctx.Render<InstallerWizard>();

        ClickButton(wizard, "Installieren");

        wizard.WaitForAssertion(() => Assert.Contains("Modul erfolgreich installiert", wizard.Markup));
        Assert.Equal("1.1.0", Installed(environment, cloud.Defaults[0]));
        Assert.Equal("1.2.0", File.ReadAllText(Path.Combine(environment.ShareFolder, "Customizing", "Kunde.Basis", "bin", "Kunde.Basis.txt")));
        // Both lists are sorted, so the comparison checks the set of installed versions: one entry
        // per default, each at its highest minor.
        Assert.Equal(
            cloud.Defaults.Select(m => m.ModuleVersions.MaxBy(v => v.VersionMinor)!.GuidModuleVersion).Order(),
            ctx.Services.GetRequiredService<ModuleInformationService>().ModuleInformations.Select(m => m.GuidModuleVersion).Order());
    }
}
