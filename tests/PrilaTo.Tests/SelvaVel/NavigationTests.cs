/*
 * Tests the app's pages, drawer and route view in bUnit contexts built by Context, which HomeTests
 * also uses. The drawer test enables Apps and Customizings only after a cloud login succeeds. The
 * last test disposes the rendered components, then reads by reflection the private field behind
 * two service events to show that no handler stays subscribed.
 */
using System.Net;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.AspNetCore.Components.Rendering;
using PrilaTo.Core.Razor.Extensions;
using PrilaTo.SelvaVel.Razor.Attributes;
using PrilaTo.SelvaVel.Razor.Layouts;
using PrilaTo.SelvaVel.Razor.Pages.Dashboard;
using PrilaTo.SelvaVel.Razor.Pages.Diagnose;
using PrilaTo.SelvaVel.Razor.Pages.Shop;
using PrilaTo.SelvaVel.Razor.Pages.Support;
using PrilaTo.SelvaVel.Razor.RouteViews;
using PrilaTo.SelvaVel.Razor.Services;
using PrilaTo.SelvaVel.Razor.Systemcheck;
using PrilaTo.Shared.MinesServerCloud.Dtos;
using PrilaTo.Tests.Helpers;

namespace PrilaTo.Tests.SelvaVel;

[Collection(HostEnvironmentCollection.Name)]
public class NavigationTests
{
    /// <summary>A bUnit context with the library's and 008's services as MauiProgram registers them.</summary>
    internal static BunitContext Context(HostEnvironment environment, HttpMessageHandler? cloud = null)
    {
        var ctx = new BunitContext();
        // Loose mode answers JavaScript calls that were not set up with default values, so the
        // components' interop calls do not fail the render.
        environment.AddServices(ctx.Services, cloud);
        ctx.JSInterop.Mode = JSRuntimeMode.Loose;
        return ctx;
    }

    [Theory]
    [InlineData(typeof(Diagnose), "Finde heraus, wo es Probleme geben könnte", "Ereignisse und Fehlermeldungen")]
    [InlineData(typeof(Shop), "Finde Easyjob-Erweiterungen", "Coming soon...")]
    [InlineData(typeof(Support), "Wenn du mal nicht weiter weißt", "Support")]
    public async Task Each_page_shows_its_content(Type page, string heading, string content)
    {
        using var environment = new HostEnvironment();
        await using var ctx = Context(environment);

        // Each page arrives as a Type, so a render fragment opens it as a component.
        var rendered = ctx.Render(b => { b.OpenComponent(0, page); b.CloseComponent(); });

        Assert.Contains(heading, rendered.Markup);
        Assert.Contains(content, rendered.Markup);
    }

    [Fact]
    public async Task The_drawer_links_each_page_and_opens_apps_and_customizings_after_the_cloud_activation()
    {
        using var environment = new HostEnvironment();
        environment.Activate("SERVER-KEY-1");
        // Every activation request succeeds with customer "Kunde", and other paths get 404.
        var cloud = new TestHandler(request => request.RequestUri!.AbsolutePath == "/v1/activations"
            ? TestHandler.Json(new ActivationResponseDto { CustomerName = "Kunde", GuidCustomer = Guid.NewGuid() })
            : TestHandler.Status(HttpStatusCode.NotFound));
        await using var ctx = Context(environment, cloud);
        // The layout gets a plain text Body, so its content can be told apart from the layout's
        // own markup.
        var layout = ctx.Render<DefaultLayout>(p => p.Add(x => x.Body, (RenderFragment)(b => b.AddContent(0, "Seite"))));
        // A link counts as enabled when it carries an href; the drawer lists seven links, but only
        // Dashboard has one before the cloud login.
        string[] Enabled() => layout.FindAll("a.mud-nav-link[href]").Select(a => a.GetAttribute("href")!).ToArray();

        Assert.Contains("Seite", layout.Markup);
        Assert.Equal(["/dashboard", "/apps", "/customizings", "/workflows", "/reports", "/navigators", "/odf"],
            layout.FindComponents<MudBlazor.MudNavLink>().Select(l => l.Instance.Href));
        Assert.Equal(["/dashboard"], Enabled());

        // Settings, then activation info, then the cloud login with the key; LoginAsync returns
        // true because the handler answers every activation.
        ctx.Services.GetRequiredService<ConnectionSettingsService>().Initialize();
        await ctx.Services.GetRequiredService<ActivationInfoService>().InitializeActivationInfoAsync();
        Assert.True(await ctx.Services.GetRequiredService<CloudCustomerService>().LoginAsync("KEY-1"));

        layout.WaitForAssertion(() => Assert.Equal(["/dashboard", "/apps", "/customizings"], Enabled()));
        // The four links that stay disabled after the login carry the "Coming soon ..." text.
        Assert.Equal(4, layout.FindAll(".mud-nav-link").Count(a => a.TextContent.Contains("Coming soon ...")));
    }

    /// <summary>
    /// The attribute lets the route view show OpenPage to a user who is not logged in.
    /// </summary>
    [Anonymous]
    private class OpenPage : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder) => builder.AddContent(0, "Offene Seite");
    }

    [Fact]
    public async Task A_page_marked_anonymous_shows_to_a_user_who_is_not_logged_in()
    {
        using var environment = new HostEnvironment();
        await using var ctx = Context(environment);

        // RouteData names OpenPage directly with no route values, without going through the
        // router.
        var view = ctx.Render<SelvaVelRouteView>(p => p.Add(x => x.RouteData, new RouteData(typeof(OpenPage), new Dictionary<string, object?>())));

        Assert.Contains("Offene Seite", view.Markup);
    }

    [Fact]
    public async Task Pages_that_were_left_are_no_longer_called_by_the_services()
    {
        using var environment = new HostEnvironment();
        await using var ctx = Context(environment);
        await HostEnvironment.CheckAsync(ctx.Services);
        ctx.Render<Dashboard>();
        ctx.Render<SystemCheckTimeline>();

        // Disposes Dashboard and SystemCheckTimeline, which must remove their handlers from the
        // services there.
        await ctx.DisposeComponentsAsync();

        // An event with no subscribers holds null in its field, so null shows that every page
        // removed its handler.
        Assert.Null(Handlers(ctx.Services.GetRequiredService<CloudCustomerService>(), nameof(CloudCustomerService.OnCloudCustomerChanged)));
        Assert.Null(Handlers(ctx.Services.GetRequiredService<SystemCheckService>(), nameof(SystemCheckService.SystemCheckChanged)));
    }

    /// <summary>The handlers that a service's event holds.</summary>
    internal static object? Handlers(object service, string name) =>
        service.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)!.GetValue(service);
}
