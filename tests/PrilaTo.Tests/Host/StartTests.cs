/*
 * Starts the host program in two ways: the real WebViewHost over HTTP, and its services in a
 * HostEnvironment. Because that environment changes XDG_DATA_HOME, the class joins the
 * non-parallel collection.
 */
using System.Net;
using Microsoft.Extensions.DependencyInjection;
using PrilaTo.Tests.Helpers;
using WebViewHost;

namespace PrilaTo.Tests.Host;

[Collection(HostEnvironmentCollection.Name)]
public class StartTests
{
    [Fact]
    public async Task The_program_starts_in_the_host_which_serves_the_page_of_Routes_and_the_Blazor_hub()
    {
        await using var app = BlazorWebViewHost.Create([]);
        await app.StartAsync();
        using var client = new HttpClient { BaseAddress = new Uri(app.Urls.First()) };

        var page = await client.GetStringAsync("/");
        // An OK from this negotiate call shows that the Blazor hub is mapped alongside the page.
        var hub = await client.PostAsync("/_blazor/negotiate?negotiateVersion=1", null);

        Assert.Contains("<div id=\"app\">", page);
        Assert.Contains("_framework/blazor.server.js", page);
        Assert.Contains("Blazor.rootComponents.add(document.querySelector('#app'), '#app'", page);
        Assert.Equal(HttpStatusCode.OK, hub.StatusCode);
    }

    [Fact]
    public async Task A_closed_scope_leaves_the_shared_HttpClient_handler_to_the_next_scope()
    {
        using var environment = new HostEnvironment();
        var webApp = await environment.StartWebAppAsync();
        using var provider = environment.Services();

        // The first scope is disposed before the second asks, so the second call succeeding shows
        // the shared handler outlived the first scope's client; the page name says which call
        // failed.
        foreach (var page in new[] { "closed", "next" })
        {
            using var scope = provider.CreateScope();
            var response = await scope.ServiceProvider.GetRequiredService<HttpClient>().GetAsync(webApp + "api.json/Common/GetGlobalWebSettings");
            Assert.True(response.IsSuccessStatusCode, page);
        }
    }
}
