using System.Net;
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
        var hub = await client.PostAsync("/_blazor/negotiate?negotiateVersion=1", null);

        Assert.Contains("<div id=\"app\">", page);
        Assert.Contains("_framework/blazor.server.js", page);
        Assert.Contains("Blazor.rootComponents.add(document.querySelector('#app'), '#app'", page);
        Assert.Equal(HttpStatusCode.OK, hub.StatusCode);
    }
}
