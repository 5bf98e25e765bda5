/*
 * Streams one module file from the cloud into a temporary file, authenticated with the customer's
 * API key, which is stored encrypted in the properties and decrypted per call. Thrown errors are
 * logged, yield null and remove a half-written temporary file.
 */
using PrilaTo.Shared.MinesServerCloud.Dtos;

namespace PrilaTo.SelvaVel.Razor.Services;

/// <summary>
/// Downloads the files of module versions from the cloud.
/// </summary>
public class DownloadService
{
    private readonly HttpClient _httpClient;
    private readonly ILogger<DownloadService> _logger;
    private readonly PropertiesService _propertiesService;
    private readonly CryptoService _cryptoService;

    public DownloadService(
        IHttpClientFactory httpClientFactory,
        ILogger<DownloadService> logger,
        PropertiesService propertiesService,
        CryptoService cryptoService)
    {
        _httpClient = httpClientFactory.CreateClient("RetryClient");
        // The base address's trailing slash keeps v1 when the relative ModuleListItemFiles route
        // resolves.
        _httpClient.BaseAddress = new Uri("https://cloud-api.example/v1/");
        _logger = logger;
        _propertiesService = propertiesService;
        _cryptoService = cryptoService;
    }

    /// <summary>
    /// Fetches the file into a temporary file and returns its path; null on failure. The caller
    /// deletes the file.
    /// </summary>
    public async Task<string?> DownloadFileAsync(ModuleListItemFileDto file)
    {
        string? filePath = null;
        try
        {
            var request = new HttpRequestMessage(HttpMethod.Get, $"ModuleListItemFiles/{file.GuidModuleFile}");

            var customerApiKeyEncrypted = await _propertiesService.GetPropertiesAsync("PrilaTo.SelvaVel.ApiKey");
            // A missing property, or one without a Value, returns null with no log entry, unlike
            // the errors caught below.
            if (customerApiKeyEncrypted is not { Value: not null })
            {
                return null;
            }

            request.Headers.Add("ApiKey", _cryptoService.Decrypt(customerApiKeyEncrypted.Value));

            // ResponseHeadersRead lets the body stream into the file instead of being buffered
            // first.
            using var response = await _httpClient.SendAsync(request, HttpCompletionOption.ResponseHeadersRead);
            response.EnsureSuccessStatusCode();

            filePath = Path.GetTempFileName();
            await using var fileStream = File.Create(filePath);
            await response.Content.CopyToAsync(fileStream);
            return filePath;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error downloading module file {GuidModuleFile}", file.GuidModuleFile);
            // The stream was disposed when the try block was left, so the file can be deleted.
            if (filePath != null)
            {
                File.Delete(filePath);
            }
            return null;
        }
    }
}
