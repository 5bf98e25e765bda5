/*
 * Checks whether the cloud API answers: TestCloudServerAsync sends a GET to the Test endpoint and
 * returns true only for a success status, logging and returning false on any exception.
 */
namespace PrilaTo.SelvaVel.Razor.Services;

public class CloudService
{
    private readonly HttpClient _httpClient;
    private readonly ILogger<CloudService> _logger;

    public CloudService(HttpClient httpClient, ILogger<CloudService> logger)
    {
        _httpClient = httpClient;
        // Sets the base address on the injected client itself, so the relative "Test" path
        // resolves against it.
        _httpClient.BaseAddress = new Uri("https://cloud-api.example/v1/");
        _logger = logger;
    }
    
    public async Task<bool> TestCloudServerAsync()
    {
        try
        {
            const string endpoint = $"Test";
            var response = await _httpClient.GetAsync(endpoint);
            return response.IsSuccessStatusCode;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error testing cloud server");
            return false;
        }
    }
}
