/*
 * Drives the app from Routes in a bUnit context built on a HostEnvironment. It covers a failing
 * system check and its retry, the redirect of a visitor who is not logged in, the admin login with
 * the facts on the dashboard, and the API key on CloudInfo. Markup changes only after the check,
 * the database and the cloud calls finish, so each test waits for it with Wait.
 */
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using PrilaTo.SelvaVel.Maui;
using PrilaTo.SelvaVel.Razor.Models;
using PrilaTo.SelvaVel.Razor.Pages.Dashboard.Components;
using PrilaTo.SelvaVel.Razor.Services;
using PrilaTo.Shared.MinesServerCloud.Dtos;
using PrilaTo.Tests.Helpers;

namespace PrilaTo.Tests.SelvaVel;

/// <summary>"/" and the dashboard through the program's Routes, as a user of the app meets them.</summary>
[Collection(HostEnvironmentCollection.Name)]
public class HomeTests
{
    /// <summary>
    /// Upper bound for every wait here, since each step of the check and each cloud call runs
    /// before the markup changes.
    /// </summary>
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(15);

    [Fact]
    public async Task A_broken_input_shows_its_message_and_the_retry_checks_again()
    {
        using var environment = new HostEnvironment();
        environment.SetProperty("WebApp.Url", await environment.StartWebAppAsync());
        // Without the share folder the share step fails, so Routes shows its error instead of the
        // login form.
        Directory.Delete(environment.ShareFolder);
        await using var ctx = NavigationTests.Context(environment);

        var routes = ctx.Render<Routes>();
        routes.WaitForAssertion(() => Assert.Contains("Die Netzwerkfreigabe konnte nicht gefunden oder beschrieben werden", routes.Markup), Wait);

        // The folder comes back before the alert's button is clicked, so the repeated check passes
        // and the login form appears.
        Directory.CreateDirectory(environment.ShareFolder);
        routes.Find(".mud-alert button").Click();
        routes.WaitForAssertion(() => Assert.Contains("Einloggen", routes.Markup), Wait);
        Assert.DoesNotContain("Systemcheck fehlgeschlagen", routes.Markup);
    }

    [Fact]
    public async Task A_stranger_is_sent_home_where_only_admins_log_in_with_their_password_to_the_dashboard()
    {
        using var environment = new HostEnvironment();
        var webApp = await environment.StartWebAppAsync();
        environment.SetProperty("WebApp.Url", webApp);
        using (var context = environment.Database.CreateDbContext())
        {
            // Both users have the password "admin", but only Anna has rightmask -1, and only she
            // must be offered.
            context.Users.AddRange(
                new User { IdUser = 1, DisplayName = "Anna", Password = environment.Crypto.Encrypt("admin"), UserRightmask = -1 },
                new User { IdUser = 2, DisplayName = "Bernd", Password = environment.Crypto.Encrypt("admin"), UserRightmask = 7 });
            context.SaveChanges();
        }
        await using var ctx = NavigationTests.Context(environment);
        var navigation = ctx.Services.GetRequiredService<NavigationManager>();
        navigation.NavigateTo("/dashboard");

        var routes = ctx.Render<Routes>();

        // Not logged in: back to "/", where the check passes and the login form offers the admins.
        Assert.Equal("/", navigation.ToBaseRelativePath(navigation.Uri).Insert(0, "/"));
        // The select opens its list on MouseDown of its input control, and the items are awaited
        // before their text is read.
        routes.WaitForElement(".mud-select .mud-input-control", Wait).MouseDown();
        Assert.Equal(["Anna"], routes.WaitForElements(".mud-list-item", Wait).Select(i => i.TextContent.Trim()));
        routes.WaitForAssertion(() => routes.Find(".mud-list-item").Click(), Wait);

        routes.Find("input[type=password]").Input("falsch");
        TestHomeTests.Click(routes, "Einloggen");
        routes.WaitForAssertion(() => Assert.Contains("Login fehlgeschlagen", routes.Markup), Wait);
        Assert.EndsWith("/", navigation.Uri);

        routes.Find("input[type=password]").Input("admin");
        TestHomeTests.Click(routes, "Einloggen");
        routes.WaitForAssertion(() => Assert.Matches("Willkommen im SolviVik Installer Dashboard, <strong[^>]*>Anna</strong>", routes.Markup), Wait);
        Assert.EndsWith("/dashboard", navigation.Uri);

        // The dashboard shows what the check found of the host program.
        routes.WaitForAssertion(() =>
        {
            // Version strings and paths from the HostEnvironment, plus the started web app's URL;
            // the dashboard must show each of them.
            foreach (var fact in new[] { "6.0.0", "localhost", environment.Database.File, "6.0.4", environment.ShareFolder, webApp })
                Assert.Contains(fact, routes.Markup);
        }, Wait);
    }

    /// <summary>Types into the field; MudForm judges its fields 300 ms later, as a user's click comes.</summary>
    private static async Task TypeAsync<T>(IRenderedComponent<T> root, string text) where T : IComponent
    {
        root.Find("input").Input(text);
        await Task.Delay(1000);
    }

    [Fact]
    public async Task The_dashboard_sends_the_api_key_to_the_cloud_says_when_it_is_refused_and_resets_a_stored_one()
    {
        using var environment = new HostEnvironment();
        environment.Activate("SERVER-KEY-1");
        // The handler reads customer on each request, so setting it later changes the answer
        // within the same context.
        var customer = false;
        // Only /v1/activations while customer is true gets an activation with a customer name;
        // every other request gets 403.
        var cloud = new TestHandler(request => request.RequestUri!.AbsolutePath == "/v1/activations" && customer
            ? TestHandler.Json(new ActivationResponseDto { CustomerName = "Musterbühne", GuidCustomer = Guid.NewGuid() })
            : TestHandler.Status(System.Net.HttpStatusCode.Forbidden));
        await using var ctx = NavigationTests.Context(environment, cloud);
        await HostEnvironment.CheckAsync(ctx.Services);
        // The providers give the reset confirmation and the snackbar a place to render.
        var dialogs = ctx.Render<MudBlazor.MudDialogProvider>();
        var snackbars = ctx.Render<MudBlazor.MudSnackbarProvider>();
        var info = ctx.Render<CloudInfo>();
        // Reads the stored key from the properties; the first part accepts null or empty as
        // nothing stored.
        string? StoredKey() => ctx.Services.GetRequiredService<PropertiesService>().GetProperties("PrilaTo.SelvaVel.ApiKey")?.Value;

        // The cloud stand-in refuses every activation; the page says so and stores nothing.
        await TypeAsync(info, "KEY-1");
        TestHomeTests.Click(info, "API-Key testen und speichern");
        snackbars.WaitForAssertion(() => Assert.Equal("Prüfung fehlgeschlagen", snackbars.Find(".mud-snackbar h3").TextContent), Wait);
        Assert.True(string.IsNullOrEmpty(StoredKey()));

        // From behind the licence check: a paying customer's key is stored, then reset.
        customer = true;
        await TypeAsync(info, "KEY-1");
        TestHomeTests.Click(info, "API-Key testen und speichern");
        info.WaitForAssertion(() => Assert.Contains("Musterbühne", info.Find("table").TextContent), Wait);
        // The key is stored encrypted, so it is decrypted with the environment's CryptoService to
        // compare.
        Assert.Equal("KEY-1", environment.Crypto.Decrypt(StoredKey()!));

        TestHomeTests.Click(info, "Api-Key zurücksetzen");
        // The reset needs the dialog's confirmation; afterwards the property holds an empty
        // string, not null.
        TestHomeTests.Click(dialogs, "Zurücksetzen");
        info.WaitForAssertion(() => Assert.Equal(string.Empty, StoredKey()), Wait);
    }
}
