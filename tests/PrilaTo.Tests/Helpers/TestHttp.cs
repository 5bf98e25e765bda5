using System.Net;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;

namespace PrilaTo.Tests.Helpers;

/// <summary>
/// Answers HTTP requests in memory through a test's own function, and records them.
/// </summary>
public class TestHandler : HttpMessageHandler
{
    private readonly Func<HttpRequestMessage, Task<HttpResponseMessage>> _answer;

    public TestHandler(Func<HttpRequestMessage, Task<HttpResponseMessage>> answer) => _answer = answer;

    public TestHandler(Func<HttpRequestMessage, HttpResponseMessage> answer) => _answer = r => Task.FromResult(answer(r));

    public List<HttpRequestMessage> Requests { get; } = new();

    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        Requests.Add(request);
        return await _answer(request);
    }

    public static HttpResponseMessage Json(object? value, HttpStatusCode status = HttpStatusCode.OK) =>
        new(status) { Content = JsonContent.Create(value) };

    public static HttpResponseMessage Status(HttpStatusCode status) => new(status);

    /// <summary>A JWT-shaped token whose payload carries the given "exp".</summary>
    public static string Token(DateTimeOffset expires)
    {
        static string Part(string json) => Convert.ToBase64String(Encoding.UTF8.GetBytes(json)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        return $"{Part("{\"alg\":\"none\"}")}.{Part(JsonSerializer.Serialize(new { exp = expires.ToUnixTimeSeconds() }))}.sig";
    }
}

/// <summary>
/// Hands every named client an HttpClient over the same handler.
/// </summary>
public class TestHttpClientFactory : IHttpClientFactory
{
    private readonly HttpMessageHandler _handler;

    public TestHttpClientFactory(HttpMessageHandler handler) => _handler = handler;

    public HttpClient CreateClient(string name) => new(_handler, disposeHandler: false);
}
