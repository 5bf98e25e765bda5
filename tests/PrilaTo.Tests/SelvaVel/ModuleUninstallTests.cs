/*
 * Installs a module through InstallService, then removes it from the Apps page and checks what
 * remains; a second test passes a module that was never installed. The first test also links a
 * folder outside the module into its bin folder. This shows that the module folder is deleted
 * while the linked folder's files stay.
 */
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor;
using PrilaTo.SelvaVel.Razor.Services;
using PrilaTo.Shared.MinesServerCloud.Enums;
using PrilaTo.Tests.Helpers;
using AppsPage = PrilaTo.SelvaVel.Razor.Pages.Apps.Apps;

namespace PrilaTo.Tests.SelvaVel;

/// <summary>Uninstall ("Deaktivieren", J7).</summary>
[Collection(HostEnvironmentCollection.Name)]
public class ModuleUninstallTests
{
    [Fact]
    public async Task Deaktivieren_removes_files_and_manifest_and_the_module_is_not_installed()
    {
        using var environment = new HostEnvironment();
        environment.Activate("SERVER-KEY-1");
        var cloud = new ModuleCloud(environment.Crypto);
        var lager = cloud.Module("PrilaTo.Apps.Lager");
        await using var ctx = await cloud.ContextAsync(environment);
        Assert.True(await ctx.Services.GetRequiredService<InstallService>().InstallModuleVersion(lager, lager.ModuleVersions[0]));
        var folder = Path.Combine(environment.ShareFolder, "PrilaTo", lager.Namespace);
        Assert.True(File.Exists(Path.Combine(folder, "bin", lager.Namespace + ".txt")));
        // keep.txt lives outside the module and is reached only through the symbolic link, so it
        // must still exist after the module folder is gone.
        var linked = Directory.CreateDirectory(Path.Combine(environment.Root, "linked"));
        File.WriteAllText(Path.Combine(linked.FullName, "keep.txt"), "keep");
        Directory.CreateSymbolicLink(Path.Combine(folder, "bin", "linked"), linked.FullName);
        ctx.Render<MudPopoverProvider>();
        IRenderedComponent<IComponent> dialogs = ctx.Render<MudDialogProvider>();
        IRenderedComponent<IComponent> apps = ctx.Render<AppsPage>();
        apps.WaitForAssertion(() => Assert.Equal("Deaktivieren", CloudModuleTests.Rows(apps)[lager.Namespace]));

        ModuleInstallTests.ClickRowButton(apps, lager.Namespace, "Deaktivieren");
        // The row's button opens the confirmation dialog, and its own Deaktivieren button confirms
        // the uninstall.
        ModuleInstallTests.ClickButton(dialogs, "Deaktivieren");

        apps.WaitForAssertion(() => Assert.Equal("Aktivieren", CloudModuleTests.Rows(apps)[lager.Namespace]));
        Assert.False(Directory.Exists(folder));
        Assert.True(File.Exists(Path.Combine(linked.FullName, "keep.txt")));
        Assert.Empty(Directory.GetFiles(environment.Root, "*.manifest", SearchOption.AllDirectories));
        // Uninstalling sets the restart flag just as an install does.
        Assert.Equal("1", ctx.Services.GetRequiredService<PropertiesService>().GetProperties("PrilaTo.SelvaVel.ApiNeedsRestart")?.Value);
        var listed = await ctx.Services.GetRequiredService<CloudModuleService>().RefreshModulesAsync();
        // The fresh list reports NotInstalled, showing that the removed manifest is no longer
        // detected.
        Assert.Equal(ModuleListState.NotInstalled, listed.Single().State);
    }

    [Fact]
    public async Task An_unknown_module_is_not_uninstalled()
    {
        using var environment = new HostEnvironment();
        environment.Activate("SERVER-KEY-1");
        var cloud = new ModuleCloud(environment.Crypto);
        await using var ctx = await cloud.ContextAsync(environment);

        // The module is created after the context and never installed, so UninstallModuleListItem
        // returns false.
        Assert.False(ctx.Services.GetRequiredService<InstallService>().UninstallModuleListItem(cloud.Module("PrilaTo.Apps.Fremd")));
    }
}
