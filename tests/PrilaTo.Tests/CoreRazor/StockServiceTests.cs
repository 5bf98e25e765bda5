/*
 * Tests four core API client services against an in-memory handler that answers sign-in itself and
 * passes every other request to the test's own function. Api builds a signed-in provider and hands
 * back the handler, so tests can check the URL and method of each recorded request. The tag test
 * keeps a list as the fake server's store, so create, update, get and delete run in order on
 * shared state, and later calls use the id the create assigned. The other tests check a barcode
 * URL, a call skipped on empty input, and the colours used when the server fails.
 */
using System.Net;
using System.Net.Http.Json;
using Microsoft.Extensions.DependencyInjection;
using PrilaTo.Core.Dto.Models;
using PrilaTo.Core.Dto.Requests;
using PrilaTo.Core.Razor.Services;
using PrilaTo.Tests.Helpers;

namespace PrilaTo.Tests.CoreRazor;

/// <summary>Identification tags, barcodes, service types and colours over a test handler.</summary>
public class StockServiceTests
{
    /// <summary>
    /// CoreServices.SignIn answers the authentication paths first, and the test's function only
    /// sees requests for which it returned null. Test functions therefore never handle login.
    /// </summary>
    private static Task<ServiceProvider> Api(Func<HttpRequestMessage, HttpResponseMessage> answer, out TestHandler handler)
    {
        handler = new TestHandler(request => CoreServices.SignIn(request) ?? answer(request));
        return CoreServices.SignedInAsync(handler);
    }

    [Fact]
    public async Task Tags_are_listed_with_the_filters_and_created_updated_and_deleted()
    {
        // The store starts with one tag, id 1, so the first create gets id 2 (Count 1 + 1), and
        // the later calls use that id.
        var tags = new List<IdentificationTagDto> { new() { IdIdentificationTag = 1, Value = "RFID-1", IdStockType = 100 } };
        using var provider = await Api(request =>
        {
            // The last path segment is the id when it parses as an int, as in ".../2"; otherwise
            // it is 0, which the default branch treats as a list request.
            var id = int.TryParse(request.RequestUri!.Segments.Last(), out var n) ? n : 0;
            switch (request.Method.Method)
            {
                case "POST":
                    var created = request.Content!.ReadFromJsonAsync<IdentificationTagDto>().Result!;
                    created.IdIdentificationTag = tags.Count + 1;
                    tags.Add(created);
                    return TestHandler.Json(created);
                case "PUT":
                    // PUT swaps the stored tag for the request body at the index of the URL's id,
                    // then answers with what is now stored under that id.
                    tags[tags.FindIndex(t => t.IdIdentificationTag == id)] = request.Content!.ReadFromJsonAsync<IdentificationTagDto>().Result!;
                    return TestHandler.Json(tags.Single(t => t.IdIdentificationTag == id));
                case "DELETE":
                    // A second DELETE of the same id removes nothing and so gets 404.
                    return TestHandler.Status(tags.RemoveAll(t => t.IdIdentificationTag == id) > 0 ? HttpStatusCode.OK : HttpStatusCode.NotFound);
                default:
                    return id > 0 ? TestHandler.Json(tags.Single(t => t.IdIdentificationTag == id)) : TestHandler.Json(tags);
            }
        }, out var handler);
        var service = provider.GetRequiredService<MsIdentificationTagsService>();

        await service.GetIdentificationTagsAsync(new GetIdentificationTagsRequest { IdStockType = 100, Value = "RF#1", IncludeObject = true });
        // Besides the given filters, with '#' percent-encoded as %23 and the bool written "True",
        // the service adds paging and ordering defaults: take 100, skip 0, CreationTime
        // descending.
        Assert.Equal("?idStockType=100&value=RF%231&includeObject=True&take=100&skip=0&orderBy=CreationTime&descending=True", handler.Requests.Last().RequestUri!.Query);

        var created = await service.CreateIdentificationTagAsync(new IdentificationTagDto { Value = "NFC-2", IdStockType = 101 });
        created!.Value = "NFC-2b";
        Assert.Equal("NFC-2b", (await service.UpdateIdentificationTagAsync(created))!.Value);
        Assert.Equal("NFC-2b", (await service.GetIdentificationTagAsync(2))!.Value);
        Assert.True(await service.DeleteIdentificationTagAsync(2));
        // The 404 from the repeated delete surfaces as a plain Exception, because ThrowsAsync
        // matches the exact type.
        await Assert.ThrowsAsync<Exception>(() => service.DeleteIdentificationTagAsync(2));
        await Assert.ThrowsAsync<ArgumentException>(() => service.GetIdentificationTagAsync(0));
        // With no filters the whole store is listed, and after the delete only the seeded tag
        // remains.
        Assert.Equal("RFID-1", Assert.Single(await service.GetIdentificationTagsAsync(new GetIdentificationTagsRequest())).Value);
    }

    [Fact]
    public async Task A_barcode_is_parsed_with_its_include_flags_and_an_empty_one_asks_nothing()
    {
        using var provider = await Api(_ => TestHandler.Json(new MsBarcodeDto { Value = "A#1", Found = true, BarcodeType = MsBarcodeType.StockItem }), out var handler);
        var service = provider.GetRequiredService<MsBarcodeService>();

        var barcode = await service.ParseBarcodeAsync("A#1", includeStockType: true, includeStockType2TelnoviaSetting: true);

        Assert.Equal(MsBarcodeType.StockItem, barcode!.BarcodeType);
        // The value goes in the path, with '#' encoded as %23, and all four include flags are
        // sent, the unset ones as False.
        Assert.Equal("/api.ms/core/barcodes/A%231?includeStockType=True&includeStockItems=False&includeStockTypeReferences=False&includeStockType2TelnoviaSetting=True",
            handler.Requests.Last().RequestUri!.PathAndQuery);
        // Comparing request counts shows that an empty barcode returns null without any call to
        // the server.
        var asked = handler.Requests.Count;
        Assert.Null(await service.ParseBarcodeAsync(""));
        Assert.Equal(asked, handler.Requests.Count);
    }

    [Fact]
    public async Task A_service_type_is_created_and_updated_under_its_id()
    {
        using var provider = await Api(request =>
        {
            // Both POST and PUT echo their body, and only POST sets id 7, so the PUT answer shows
            // the update sent id 7 along with the new MaxCalendarDays.
            var serviceType = request.Content!.ReadFromJsonAsync<ServiceTypeDto>().Result!;
            if (request.Method == HttpMethod.Post) serviceType.IdServiceType = 7;
            return TestHandler.Json(serviceType);
        }, out var handler);
        var service = provider.GetRequiredService<ServiceTypeService>();

        var created = await service.CreateServiceTypeAsync(new ServiceTypeDto { Caption = "UVV" });
        created.MaxCalendarDays = 365;
        var updated = await service.UpdateServiceTypeAsync(created);

        Assert.Equal((7, 365), (updated.IdServiceType, updated.MaxCalendarDays));
        Assert.Equal("PUT /api.ms/core/servicetypes/7", $"{handler.Requests.Last().Method} {handler.Requests.Last().RequestUri!.AbsolutePath}");
    }

    [Fact]
    public async Task Colours_come_from_the_server_and_fall_back_to_the_defaults_when_it_fails()
    {
        // Only paths ending in "jobstates" succeed, so the project-state colours request gets 500.
        using var provider = await Api(request => request.RequestUri!.AbsolutePath.EndsWith("jobstates")
            ? TestHandler.Json(new JobStateColorsDto { Confirmed = "#010203" })
            : TestHandler.Status(HttpStatusCode.InternalServerError), out _);
        var colors = provider.GetRequiredService<EasyjobColorsService>();

        Assert.Equal("#010203", (await colors.GetJobStateColorsAsync()).GetColorByIdJobState(1));
        // With the server failing, project state 1 still gets a colour: the service's default.
        Assert.Equal("#B7FFB7", (await colors.GetProjectStateColorsAsync()).GetColorByIdProjectState(1));
    }
}
