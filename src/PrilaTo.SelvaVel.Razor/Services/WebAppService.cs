/*
 * Reads the web app address from the "WebApp.Url" property in the database and checks it with an
 * HTTP GET. InitializeAsync has to run before WebAppUri or TestWebAppUri give anything: until then
 * WebAppUri returns null and the test returns false. Reset clears the address and the flag so the
 * next InitializeAsync reads the database again.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using PrilaTo.SelvaVel.Razor.DataAccess;

namespace PrilaTo.SelvaVel.Razor.Services;

public class WebAppService
{
    private readonly ILogger<WebAppService> _logger;
    private readonly IDbContextFactory<EasyjobContext> _contextFactory;
    private readonly HttpClient _httpClient;
    private Uri? _webAppUri;
    private bool _isInitialized;

    public Uri? WebAppUri
    {
        get
        {
            // Returns null before initialization, even if an address from an earlier run is still
            // stored.
            if (!_isInitialized)
            {
                return null;
            }

            return _webAppUri;
        }
    }

    public WebAppService(IDbContextFactory<EasyjobContext> contextFactory, ILogger<WebAppService> logger, IHttpClientFactory httpClientFactory)
    {
        _contextFactory = contextFactory;
        _logger = logger;
        _httpClient = new HttpClient(new HttpClientHandler());
    }

    public async Task InitializeAsync()
    {
        // Runs at most once per Reset; a second call does nothing.
        if (_isInitialized)
        {
            return;
        }

        try
        {
            using var context = _contextFactory.CreateDbContext();
            var webAppUriProperty = await context.Propertieses.FirstOrDefaultAsync(p => p.Name == "WebApp.Url");
            // Needs a found row with a non-empty value; otherwise the address stays null.
            if (webAppUriProperty is { Value.Length: > 0})
            {
                // A value that is not an absolute URI makes the constructor throw, and the catch
                // leaves the address null.
                _webAppUri = new Uri(webAppUriProperty.Value);
            }
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "Error initializing WebAppService");
            _webAppUri = null;
        }
        finally
        {
            // Set even after a failure, so a failed read is not retried until Reset.
            _isInitialized = true;
        }
    }

    public void Reset()
    {
        _webAppUri = null;
        _isInitialized = false;
    }

    public async Task<bool> TestWebAppUri()
    {
        if (!_isInitialized)
        {
            return false;
        }

        if (_webAppUri == null)
        {
            return false;
        }

        try
        {
            // The address is taken as a folder, so a sub-path without a trailing slash keeps its last
            // segment.
            var endpoint = new Uri(new Uri(_webAppUri.AbsoluteUri.TrimEnd('/') + "/"), "api.json/Common/GetGlobalWebSettings");
            // A base ending in /app resolves to .../app/api.json/Common/GetGlobalWebSettings, and
            // a base that already ends in a slash gives the same result.
            var response = await _httpClient.GetAsync(endpoint);
            // A status code outside 2xx throws here and is reported as false by the catch, just
            // like a network failure.
            response.EnsureSuccessStatusCode();
            return true;
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "Error testing web app uri");
            return false;
        }
    }
}
