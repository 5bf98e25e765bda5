/*
 * Runs the home page's setup wizard end to end under bUnit, against a HostEnvironment with a
 * started web app, an activated server key and one seeded user. A TestHandler answers cloud
 * requests by path, and a captured flag switches the activation answer from Forbidden to a
 * customer response partway through. The MudBlazor popover, dialog and snackbar providers are
 * rendered separately because the select list, installer dialog and error message show up in them
 * rather than in the page markup.
 */
using System.Net;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor;
using PrilaTo.Core.Razor.Services;
using PrilaTo.Core.Razor.Wizard;
using PrilaTo.SelvaVel.Razor.Models;
using PrilaTo.SelvaVel.Razor.Pages.Home;
using PrilaTo.Shared.MinesServerCloud.Dtos;
using PrilaTo.Tests.Helpers;

namespace PrilaTo.Tests.SelvaVel;

/// <summary>
/// Classes in the same xUnit collection never run in parallel with each other.
/// </summary>
[Collection(HostEnvironmentCollection.Name)]
public class TestHomeTests
{
    /// <summary>Records the folders the page asks the platform to open.</summary>
    private sealed class FolderOpener : IFolderOpenerService
    {
        /// <summary>
        /// Paths are kept in call order, so the test can compare the whole list against exactly one
        /// expected folder.
        /// </summary>
        public List<string> Opened { get; } = [];

        public Task OpenFolderAsync(string path)
        {
            Opened.Add(path);
            return Task.CompletedTask;
        }
    }

    /// <summary>Waits until the button with the text is shown and enabled, then clicks it.</summary>
    internal static void Click<T>(IRenderedComponent<T> root, string text) where T : IComponent =>
        root.WaitForAssertion(() =>
        {
            // Single fails on zero or several matches, and WaitForAssertion retries the failure
            // until the timeout, so the text must appear in exactly one button.
            var button = root.FindAll("button").Single(b => b.TextContent.Contains(text));
            // A disabled button fails here and is retried, so the click waits for the page to
            // enable it.
            Assert.False(button.HasAttribute("disabled"));
            button.Click();
        }, TimeSpan.FromSeconds(15));

    [Fact]
    public async Task The_wizard_steps_through_check_login_cloud_key_and_platform_install_to_the_dashboard()
    {
        using var environment = new HostEnvironment();
        environment.SetProperty("WebApp.Url", await environment.StartWebAppAsync());
        environment.Activate("SERVER-KEY-1");
        using (var context = environment.Database.CreateDbContext())
        {
            // A rightmask of -1 has every bit set, and the password is encrypted with the
            // environment's crypto so the plain "admin" typed later can match.
            context.Users.Add(new User { IdUser = 1, DisplayName = "Anna", Password = environment.Crypto.Encrypt("admin"), UserRightmask = -1 });
            context.SaveChanges();
        }
        // The cloud refuses the key until it answers as a paying customer's would.
        var customer = false;
        // The guarded arm comes first, so while customer is false activation requests fall through
        // to Forbidden.
        var cloud = new TestHandler(request => request.RequestUri!.AbsolutePath switch
        {
            "/v1/activations" when customer => TestHandler.Json(new ActivationResponseDto { CustomerName = "Kunde", GuidCustomer = Guid.NewGuid() }),
            "/v1/activations" => TestHandler.Status(HttpStatusCode.Forbidden),
            "/v1/ModuleListItems/Defaults" => TestHandler.Json(new List<ModuleListItemDto>()),
            _ => TestHandler.Status(HttpStatusCode.NotFound)
        });
        var opener = new FolderOpener();
        await using var ctx = NavigationTests.Context(environment, cloud);
        // Registered before the first Render call, because bUnit builds its service provider at
        // that point.
        ctx.Services.AddSingleton<IFolderOpenerService>(opener);
        var popovers = ctx.Render<MudPopoverProvider>();
        var dialogs = ctx.Render<MudDialogProvider>();
        var snackbars = ctx.Render<MudSnackbarProvider>();
        var home = ctx.Render<TestHome>();
        var wizard = home.FindComponent<Wizard>().Instance;
        var wait = TimeSpan.FromSeconds(15);

        Assert.Equal(["Start", "Easyjob", "Login", "Cloud-Key", "SolviVik"], wizard.Steps.Select(s => s.Heading));
        Click(home, "Starten");

        // System check, with the link that opens the share folder.
        home.WaitForAssertion(() => Assert.Contains("vorbildlich konfiguriert", home.Markup), wait);
        // The link text contains the share folder path, and clicking it should reach the recorded
        // opener.
        home.FindAll("a").Single(a => a.TextContent.Contains(environment.ShareFolder)).Click();
        home.WaitForAssertion(() => Assert.Equal([environment.ShareFolder], opener.Opened), wait);
        Click(home, "Weiter");

        // Login as an admin.
        Assert.Equal("Login", wizard.CurrentStep!.Heading);
        // The select opens on mouse down, and its options render inside the popover provider.
        home.WaitForElement(".mud-select .mud-input-control", wait).MouseDown();
        // Find takes the first list item, and only one user is seeded.
        popovers.WaitForAssertion(() => popovers.Find(".mud-list-item").Click(), wait);
        home.Find("input[type=password]").Input("admin");
        Click(home, "Einloggen");

        // Cloud key: refused, the step says so and stays; then accepted.
        home.WaitForAssertion(() => Assert.Equal("Cloud-Key", wizard.CurrentStep!.Heading), wait);
        home.Find("input").Input("KEY-1");
        Click(home, "Cloud-Key testen und speichern");
        snackbars.WaitForAssertion(() => Assert.Equal("Prüfung fehlgeschlagen", snackbars.Find(".mud-snackbar h3").TextContent), wait);
        // After the refusal the wizard must not allow moving on.
        Assert.False(wizard.CanGoNext());
        // The handler lambda reads this captured variable on each request, so the next test call
        // gets the customer response.
        customer = true;
        Click(home, "Cloud-Key testen und speichern");
        Click(home, "Weiter");

        // Platform install through the Installer dialog, then the way to the dashboard.
        Click(home, "Plattform installieren");
        Click(dialogs, "Installieren");
        Click(dialogs, "Fertigstellen");
        // The installer must have requested module defaults with an ApiKey header.
        Assert.Contains(cloud.Requests, r => r.RequestUri!.AbsolutePath == "/v1/ModuleListItems/Defaults" && r.Headers.Contains("ApiKey"));
        Click(home, "Zum Dashboard");
        Assert.EndsWith("/dashboard", ctx.Services.GetRequiredService<NavigationManager>().Uri);
    }
}
