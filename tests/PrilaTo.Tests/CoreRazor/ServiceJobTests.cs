/*
 * Tests MsPropertyService's user values, MsLoggingService and MsWorkflowService, each against a
 * fake handler that keeps its state in a local collection. Each test signs in through
 * CoreServices.SignedInAsync. The signed-in user has id 1, which shows up both in the user
 * property's path and in the log source.
 */
using System.Net;
using System.Net.Http.Json;
using Microsoft.Extensions.DependencyInjection;
using PrilaTo.Core.Razor.Services;
using PrilaTo.Logging.Dto;
using PrilaTo.Property.Dto;
using PrilaTo.Property.Dto.Requests;
using PrilaTo.Tests.Helpers;
using PrilaTo.Workflow.Dto;

namespace PrilaTo.Tests.CoreRazor;

/// <summary>The library's services against a test handler that answers as the API does.</summary>
public class ServiceJobTests
{
    [Fact]
    public async Task A_user_value_is_kept_apart_from_the_global_one()
    {
        var store = new Dictionary<string, MsPropertyDto>();
        var handler = new TestHandler(request =>
        {
            if (CoreServices.SignIn(request) is { } signIn) return signIn;
            var path = request.RequestUri!.AbsolutePath;
            if (request.Method == HttpMethod.Post)
            {
                var dto = request.Content!.ReadFromJsonAsync<SetMsPropertyRequest>().Result!.MsPropertyDto;
                // The key is the path a GET for the same value uses. The global Scale is stored at
                // /api.ms/msproperties/Scale and user 1's Scale at /api.ms/msproperties/Scale/1,
                // so the two never overwrite each other.
                store[$"/api.ms/msproperties/{dto.Name}" + (dto.IdUser is { } id ? $"/{id}" : "")] = dto;
                return TestHandler.Status(HttpStatusCode.OK);
            }
            return store.TryGetValue(path, out var found) ? TestHandler.Json(found) : TestHandler.Status(HttpStatusCode.NotFound);
        });
        using var provider = await CoreServices.SignedInAsync(handler);
        var properties = provider.GetRequiredService<MsPropertyService>();

        Assert.True(await properties.SetDecimalAsync("Scale", 1.0m));
        Assert.True(await properties.SetUserDecimalAsync("Scale", 1.1m));

        // The user value carries the signed-in user's id, 1, in its DTO.
        Assert.Equal(1, store["/api.ms/msproperties/Scale/1"].IdUser);
        Assert.Equal(1.1m, await properties.GetUserDecimalAsync("Scale"));
        Assert.Equal(1.0m, await properties.GetDecimalAsync("Scale"));
    }

    [Fact]
    public async Task A_log_written_is_read_back_through_the_filter()
    {
        var logs = new List<MsLogDto>();
        var handler = new TestHandler(request =>
        {
            if (CoreServices.SignIn(request) is { } signIn) return signIn;
            if (request.Method == HttpMethod.Post)
            {
                logs.Add(request.Content!.ReadFromJsonAsync<MsLogDto>().Result!);
                return TestHandler.Status(HttpStatusCode.OK);
            }
            var query = System.Web.HttpUtility.ParseQueryString(request.RequestUri!.Query);
            // The filter works like the API's: the level is at least LogLevel, the message
            // contains Message, and when StartDate is given the time is not earlier than it.
            return TestHandler.Json(logs.Where(l => l.LogLevel >= int.Parse(query["LogLevel"] ?? "0") && (l.Message ?? "").Contains(query["Message"] ?? "")
                && (query["StartDate"] is not { } start || l.Timestamp >= DateTime.Parse(start, System.Globalization.CultureInfo.InvariantCulture))).ToList());
        });
        using var provider = await CoreServices.SignedInAsync(handler);
        var logging = provider.GetRequiredService<MsLoggingService<ServiceJobTests>>();

        await logging.InfoAsync("Palette verbucht");
        await logging.ErrorAsync("Druck fehlgeschlagen", new InvalidOperationException("outer", new TimeoutException("inner")));

        // Of the three logs posted, only the error's passes this filter.
        var read = await logging.GetLogsAsync(new MsLogFilterDto { LogLevel = 4, Message = "Druck" });

        var log = Assert.Single(read);
        // This log's Exception holds only the outer exception's message.
        Assert.Equal("Exception: outer", log.Exception);
        Assert.Contains("IdUser: 1 | Source: PrilaTo.Tests.CoreRazor.ServiceJobTests.", log.Source);
        // Only the filter values that are set go into the query, so StartDate stays out here.
        Assert.Equal("?LogLevel=4&Message=Druck", handler.Requests.Last().RequestUri!.Query);
        Assert.Equal(3, logs.Count); // the inner exception is a log of its own
        // A local time carries its offset, e.g. +01:00.
        Assert.Single(await logging.GetLogsAsync(new MsLogFilterDto { LogLevel = 4, Message = "Druck", StartDate = DateTime.Now.AddHours(-1) }));
    }

    [Fact]
    public async Task The_workflows_of_a_table_are_listed_and_a_failure_gives_null()
    {
        var handler = new TestHandler(request => CoreServices.SignIn(request) ?? (request.RequestUri!.Query switch
        {
            "?table=2" => TestHandler.Json(new[] { new WorkflowDefinitionDto { IdWorkflowDefinition = 3, Caption = "Gerät zur Wartung" } }),
            _ => TestHandler.Status(HttpStatusCode.InternalServerError)
        }));
        using var provider = await CoreServices.SignedInAsync(handler);
        var workflows = provider.GetRequiredService<MsWorkflowService>();

        // Table 2 gets its list, and any other table gets a 500, which the service turns into null
        // instead of an empty list.
        Assert.Equal("Gerät zur Wartung", Assert.Single(await workflows.GetManualWorkflowDefinitionsForTableAsync(2)).Caption);
        Assert.Null(await workflows.GetManualWorkflowDefinitionsForTableAsync(1));
    }
}
