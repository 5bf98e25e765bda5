/*
 * Renders the settings fields over a signed-in MsPropertyService and checks that they load and
 * store property values. Context copies the provider's MsPropertyService into a bUnit context
 * together with MudBlazor's services. The second test reuses PropertyApi's store to see what the
 * field posts.
 */
using System.Net;
using System.Net.Http.Json;
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor.Services;
using PrilaTo.Core.Razor.Services;
using PrilaTo.Core.Razor.Settings;
using PrilaTo.Property.Dto;
using PrilaTo.Tests.Helpers;

namespace PrilaTo.Tests.CoreRazor;

public class SettingsFieldTests
{
    [Fact]
    public async Task A_select_field_shows_the_stored_choice_by_its_caption()
    {
        // Only Stock is known, and its stored value is the caption Lager B, not the key.
        var handler = new TestHandler(request => CoreServices.SignIn(request)
            ?? (request.RequestUri!.AbsolutePath == "/api.ms/msproperties/Stock"
                ? TestHandler.Json(new MsPropertyDto { Name = "Stock", Value = "Lager B" })
                : TestHandler.Status(HttpStatusCode.NotFound)));
        await using var ctx = Context(await CoreServices.SignedInAsync(handler));
        ctx.Render<MudBlazor.MudPopoverProvider>();
        int? chosen = null;
        var field = ctx.Render<SettingsSelectField<int>>(p => p
            .Add(x => x.Name, "Stock")
            .Add(x => x.Items, new Dictionary<int, string> { [1] = "Lager A", [2] = "Lager B" })
            .Add(x => x.ValueChanged, (int v) => chosen = v));

        // The stored caption is matched against the Items' captions, and its key, 2, goes out
        // through ValueChanged.
        field.WaitForAssertion(() => Assert.Equal(2, chosen));
        Assert.Equal(2, field.Instance.Value);
    }

    [Fact]
    public async Task A_per_user_scale_with_no_stored_value_shows_the_slider_and_stores_the_change_for_the_user()
    {
        var store = new Dictionary<string, MsPropertyDto>();
        await using var ctx = Context(await CoreServices.SignedInAsync(MsPropertyServiceTests.PropertyApi(store)));

        var scale = ctx.Render<SettingsScale>(p => p.Add(x => x.Name, "Scale").Add(x => x.Caption, "Schriftgröße").Add(x => x.UserSetting, true));

        // The skeleton shows while the value loads. With no stored Scale the fake answers 404, and
        // the skeleton must still give way to the slider.
        scale.WaitForAssertion(() => Assert.Empty(scale.FindAll(".mud-skeleton")));
        // Input raises the range input's input event with the value 1.1.
        scale.Find("input[type=range]").Input("1.1");
        scale.FindAll("button").Single(b => b.TextContent.Contains("Anwenden")).Click();
        scale.WaitForAssertion(() => Assert.Equal(1, Assert.Single(store).Value.IdUser));
        // The value is stored as the text 1.1 under its name, and the user id goes in the DTO.
        Assert.Equal("1.1", store["Scale"].Value);
    }

    private static BunitContext Context(ServiceProvider provider)
    {
        var ctx = new BunitContext();
        ctx.Services.AddSingleton(provider.GetRequiredService<MsPropertyService>());
        ctx.Services.AddMudServices();
        ctx.JSInterop.Mode = JSRuntimeMode.Loose;
        return ctx;
    }
}
