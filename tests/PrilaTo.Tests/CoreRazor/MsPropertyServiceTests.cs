/*
 * Checks that MsPropertyService writes each value type as a culture-invariant string and reads it
 * back unchanged. PropertyApi fakes the property endpoint with a dictionary keyed by property
 * name. A POST stores the posted DTO, and any other request gets the DTO named by the path's last
 * segment, or a 404. The test shares the store and reads the raw stored strings from it, and
 * SettingsFieldTests reuses the same fake.
 */
using System.Globalization;
using System.Net;
using System.Net.Http.Json;
using Microsoft.Extensions.DependencyInjection;
using PrilaTo.Core.Razor.Services;
using PrilaTo.Property.Dto;
using PrilaTo.Property.Dto.Requests;
using PrilaTo.Tests.Helpers;

namespace PrilaTo.Tests.CoreRazor;

public class MsPropertyServiceTests
{
    /// <summary>Stores what is posted and answers it back by name, as the API does.</summary>
    internal static TestHandler PropertyApi(Dictionary<string, MsPropertyDto> store) => new(request =>
    {
        if (CoreServices.SignIn(request) is { } signIn) return signIn;
        var path = request.RequestUri!.AbsolutePath;
        if (request.Method == HttpMethod.Post && path == "/api.ms/msproperties")
        {
            var body = request.Content!.ReadFromJsonAsync<SetMsPropertyRequest>().Result!;
            store[body.MsPropertyDto.Name] = body.MsPropertyDto;
            return TestHandler.Status(HttpStatusCode.OK);
        }
        // The name is the last path segment, so /api.ms/msproperties/Scale reads Scale. A path
        // that ends in a user id would be looked up by that id instead.
        var name = path.Split('/').Last();
        return store.TryGetValue(name, out var dto) ? TestHandler.Json(dto) : TestHandler.Status(HttpStatusCode.NotFound);
    });

    [Fact]
    public async Task Values_of_each_type_come_back_as_they_were_set_whatever_the_culture()
    {
        var store = new Dictionary<string, MsPropertyDto>();
        using var provider = await CoreServices.SignedInAsync(PropertyApi(store));
        var properties = provider.GetRequiredService<MsPropertyService>();
        var culture = CultureInfo.CurrentCulture;
        // German formatting writes 1.25 as 1,25, so a value formatted in the current culture would
        // be stored as a different string.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            var date = new DateTime(2026, 12, 13, 15, 30, 0);
            Assert.True(await properties.SetDecimalAsync("Scale", 1.25m));
            Assert.True(await properties.SetIntAsync("Count", 42));
            Assert.True(await properties.SetBoolAsync("Enabled", true));
            Assert.True(await properties.SetDateTimeAsync("Since", date));
            Assert.True(await properties.SetStringAsync("Name", "Lager"));

            // The stored text uses a point whatever the current culture is.
            Assert.Equal("1.25", store["Scale"].Value);
            Assert.Equal(1.25m, await properties.GetDecimalAsync("Scale"));
            Assert.Equal(42, await properties.GetIntAsync("Count"));
            Assert.True(await properties.GetBoolAsync("Enabled"));
            Assert.Equal(date, await properties.GetDateTimeAsync("Since"));
            Assert.Equal("Lager", await properties.GetStringAsync("Name"));
            // A 404 for an unknown name gives null.
            Assert.Null(await properties.GetIntAsync("Missing"));
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }
}
