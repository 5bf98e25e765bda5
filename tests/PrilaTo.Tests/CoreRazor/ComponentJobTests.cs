/*
 * Renders the user right dialog, CorsSafeImage and the WASM login page with bUnit against fake API
 * handlers, and checks both the markup and the requests sent. Context copies the services these
 * components need from a provider built by CoreServices, so the components and the test see the
 * same ApiService. It also registers an HttpClient on the same handler for components that inject
 * one directly. Ben is a plain user and Lager a user-right group that contains Ben. The dialog
 * test keeps its grants in a set of user ids that the handler changes on each request and reads
 * back in its lists.
 */
using System.Net;
using System.Net.Http.Json;
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor;
using MudBlazor.Services;
using PrilaTo.Core.Dto.Models;
using PrilaTo.Core.Razor.Images;
using PrilaTo.Core.Razor.Pages.WasmLogin;
using PrilaTo.Core.Razor.Services;
using PrilaTo.Core.Razor.UserRights;
using PrilaTo.Tests.Helpers;
using PrilaTo.UserRight.Dto;
using PrilaTo.UserRight.Dto.Requests;

namespace PrilaTo.Tests.CoreRazor;

/// <summary>The library's parts rendered with its own services over a test handler.</summary>
public class ComponentJobTests
{
    private static readonly UserDto Ben = new() { IdUser = 2, DisplayName = "Ben" };
    private static readonly UserDto Lager = new() { IdUser = 10, DisplayName = "Lager", UserOptionFlags = UserOptionFlagDto.UserRightGroup };

    [Fact]
    public async Task The_user_right_dialog_grants_and_revokes_a_right_for_a_user_and_a_group()
    {
        // Ids that hold the right: the group Lager (10) starts with it and Ben (2) starts without
        // it.
        var granted = new HashSet<int> { 10 };
        var handler = new TestHandler(request =>
        {
            if (CoreServices.SignIn(request) is { } signIn) return signIn;
            var path = request.RequestUri!.AbsolutePath;
            if (path == "/api.ms/userright2user")
            {
                // A POST grants the right and any other method revokes it. .Result blocks on
                // reading the body because this handler is synchronous.
                if (request.Method == HttpMethod.Post) granted.Add(request.Content!.ReadFromJsonAsync<AddUserRight2UserRequest>().Result!.IdUser);
                else granted.Remove(request.Content!.ReadFromJsonAsync<RemoveUserRight2UserRequest>().Result!.IdUser);
                return TestHandler.Status(HttpStatusCode.OK);
            }
            // The group and individual lists answer only members of granted, so after each click
            // the dialog sees the state that click made.
            return path switch
            {
                "/api.ms/userrights/Inventory" => TestHandler.Json(new MsUserRightDto { Type = "Inventory", Caption = "Inventur" }),
                "/api.ms/core/users" => TestHandler.Json(new[] { Ben }),
                "/api.ms/core/users/groups" => TestHandler.Json(new[] { Lager }),
                "/api.ms/core/users/groups/10/users" => TestHandler.Json(new[] { Ben }),
                "/api.ms/userrights/Inventory/groups" => TestHandler.Json(new[] { Lager }.Where(u => granted.Contains(u.IdUser))),
                "/api.ms/userrights/Inventory/individuals" => TestHandler.Json(new[] { Ben }.Where(u => granted.Contains(u.IdUser))),
                _ => TestHandler.Status(HttpStatusCode.NotFound)
            };
        });
        var provider = await CoreServices.SignedInAsync(handler);
        await using var ctx = Context(provider, handler);
        var dialogs = ctx.Render<MudDialogProvider>();
        var parameters = new DialogParameters<UserRightDialog> { { x => x.UserRightType, "Inventory" } };
        // The dialog is shown on the renderer's dispatcher, hence InvokeAsync.
        await dialogs.InvokeAsync(() => ctx.Services.GetRequiredService<IDialogService>().ShowAsync<UserRightDialog>("", parameters));
        dialogs.WaitForAssertion(() => Assert.Contains("Inventur", dialogs.Markup));

        // The four clicks toggle the right: Ben on, Lager off, Ben off, Lager on. Each wait polls
        // the set until the handler has seen the request.
        Row(dialogs, "Ben").Click();
        dialogs.WaitForAssertion(() => Assert.Contains(2, granted));
        Row(dialogs, "Lager").Click();
        dialogs.WaitForAssertion(() => Assert.DoesNotContain(10, granted));
        Row(dialogs, "Ben").Click();
        dialogs.WaitForAssertion(() => Assert.Empty(granted));
        Row(dialogs, "Lager").Click();
        dialogs.WaitForAssertion(() => Assert.Equal([10], granted));
    }

    [Fact]
    public async Task A_shortcut_image_is_fetched_into_the_image_as_data_and_one_with_no_address_shows_the_placeholder()
    {
        // Any other address answers with the page, as the web server does.
        var handler = new TestHandler(request => CoreServices.SignIn(request) ?? (request.RequestUri!.AbsolutePath == "/api.ms/core/shortcuts/images/1"
            ? new HttpResponseMessage(HttpStatusCode.OK) { Content = new ByteArrayContent([1, 2, 3]) { Headers = { ContentType = new("image/png") } } }
            : new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent("<html></html>", System.Text.Encoding.UTF8, "text/html") }));
        var provider = await CoreServices.SignedInAsync(handler);
        await using var ctx = Context(provider, handler);

        var image = ctx.Render<CorsSafeImage>(p => p.Add(x => x.IdShortcut, 1).Add(x => x.Placeholder, "none.png"));

        // The three bytes 1, 2, 3 encode to AQID in base64, and the response's image/png type is
        // put in front to form a data URL.
        image.WaitForAssertion(() => Assert.Equal("data:image/png;base64,AQID", image.Find("img").GetAttribute("src")));
        Assert.Equal("http://api.test/api.ms/core/shortcuts/images/1", handler.Requests.Last().RequestUri!.ToString());

        // An id of -1 has to give the placeholder instead of a fetched image.
        var none = ctx.Render<CorsSafeImage>(p => p.Add(x => x.IdShortcut, -1).Add(x => x.Placeholder, "none.png"));

        none.WaitForAssertion(() => Assert.Equal("none.png", none.Find("img").GetAttribute("src")));
    }

    [Fact]
    public async Task The_login_page_asks_for_the_users_of_the_configured_application()
    {
        // Every request, whatever its path, is answered with a list holding Ben.
        var handler = new TestHandler(_ => TestHandler.Json(new[] { Ben }));
        using var provider = CoreServices.Build(handler);
        await using var ctx = Context(provider, handler);

        var page = ctx.Render<WasmLogin>();

        // The application name, Tests, has to reach the users query.
        page.WaitForAssertion(() => Assert.Contains(handler.Requests, r => r.RequestUri!.PathAndQuery == "/api.ms/Auth/users?application=Tests"));
        // No request may carry an empty application name either.
        Assert.DoesNotContain(handler.Requests, r => r.RequestUri!.Query == "?application=");
    }

    private static BunitContext Context(ServiceProvider provider, TestHandler handler)
    {
        var ctx = new BunitContext();
        // A page's HttpClient has the site's address as its base.
        ctx.Services.AddSingleton(new HttpClient(handler) { BaseAddress = CoreServices.ApiUri });
        ctx.Services.AddMudServices();
        ctx.JSInterop.Mode = JSRuntimeMode.Loose;
        // Each service is the provider's own instance, so the components share the provider's
        // ApiService state.
        ctx.Services.AddSingleton(provider.GetRequiredService<MsLoggingService<UserRightDialog>>());
        ctx.Services.AddSingleton(provider.GetRequiredService<UserService>());
        ctx.Services.AddSingleton(provider.GetRequiredService<MsUserRightService>());
        ctx.Services.AddSingleton(provider.GetRequiredService<MsShortCutService>());
        ctx.Services.AddSingleton(provider.GetRequiredService<ApiService>());
        ctx.Services.AddSingleton(provider.GetRequiredService<ApplicationService>());
        ctx.Services.AddSingleton(provider.GetRequiredService<MsLoggingService<WasmLogin>>());
        ctx.Services.AddScoped<MsSnackbarService>();
        ctx.Services.AddSingleton<IVibratorService>(new NoVibrator());
        ctx.Render<MudPopoverProvider>();
        return ctx;
    }

    /// <summary>
    /// Finds a list row by its text and takes the last match. For Lager, a row whose text also
    /// contains Ben is passed over.
    /// </summary>
    private static AngleSharp.Dom.IElement Row(IRenderedComponent<MudDialogProvider> dialogs, string name) =>
        dialogs.FindAll(".selection-list-item").Last(e => e.TextContent.Contains(name) && (name != "Lager" || !e.TextContent.Contains("Ben")));

    /// <summary>
    /// A vibration service with zero durations whose calls do nothing. BrowserAndPartsTests uses it
    /// too.
    /// </summary>
    internal class NoVibrator : IVibratorService
    {
        public int ClickDuration => 0;
        public TimeSpan ClickVibrationLength => TimeSpan.Zero;
        public int SelectDuration => 0;
        public TimeSpan SelectVibrationLength => TimeSpan.Zero;
        public void Click() { }
        public void Select() { }
    }
}
