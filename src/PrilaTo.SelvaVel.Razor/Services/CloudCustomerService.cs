/*
 * Keeps the current cloud customer in memory and changes it through login and logout. LoginAsync
 * posts the API key, together with the server key from ActivationInfoService, to the activations
 * endpoint. It then builds a CloudCustomer from the reply, saves the encrypted key under the
 * property PrilaTo.SelvaVel.ApiKey and raises OnCloudCustomerChanged. LogoutAsync blanks that
 * property, drops the customer and raises the same event. CloudModuleService reads both IsLoggedIn
 * and that property, so the two are changed together.
 */
using System.Net.Http.Json;
using PrilaTo.SelvaVel.Razor.Models;
using PrilaTo.Shared.MinesServerCloud.Dtos;

namespace PrilaTo.SelvaVel.Razor.Services;

public class CloudCustomerService
{
    private readonly HttpClient _httpClient;
    private readonly PropertiesService _propertiesService;
    private readonly ILogger<CloudCustomerService> _logger;
    private readonly CryptoService _cryptoService;
    private readonly ActivationInfoService _activationInfoService;
    /// <summary>
    /// Set only by a successful LoginAsync and cleared by LogoutAsync; nothing in this class
    /// reloads it from the stored key.
    /// </summary>
    private CloudCustomer? _cloudCustomer;
    /// <summary>
    /// Applied after the activation request returns and before its status is checked, so every
    /// login that gets an answer takes at least 1.5 seconds, whether it succeeds or not.
    /// </summary>
    private const int MillisecondsFakeDelay = 1500;

    /// <summary>
    /// Carries no data; handlers read CloudCustomer or IsLoggedIn to learn the new state.
    /// </summary>
    public event EventHandler? OnCloudCustomerChanged;

    public CloudCustomer? CloudCustomer => _cloudCustomer;

    /// <summary>
    /// A null customer counts as logged out, and so does one whose IsValid is false.
    /// </summary>
    public bool IsLoggedIn => _cloudCustomer is { IsValid: true };

    public CloudCustomerService(
        IHttpClientFactory httpClientFactory,
        PropertiesService propertiesService,
        ILogger<CloudCustomerService> logger,
        CryptoService cryptoService,
        ActivationInfoService activationInfoService)
    {
        // The base address lets the relative endpoint "activations" resolve, and the 60-second
        // timeout applies to each request on this client.
        _httpClient = httpClientFactory.CreateClient("RetryClient");
        _httpClient.BaseAddress = new Uri("https://cloud-api.example/v1/");
        _httpClient.Timeout = TimeSpan.FromSeconds(60);
        _propertiesService = propertiesService;
        _logger = logger;
        _cryptoService = cryptoService;
        _activationInfoService = activationInfoService;
    }

    /// <summary>
    /// Every failure returns false rather than throwing. An exception raised after the customer is
    /// assigned, such as while saving the key, still returns false but leaves that customer in
    /// place without raising the event.
    /// </summary>
    public async Task<bool> LoginAsync(string apiKey)
    {
        try
        {
            if (string.IsNullOrWhiteSpace(apiKey))
            {
                _logger.LogWarning("Login attempt with empty API key");
                return false;
            }

            var serverKey = _activationInfoService.ServerKey;

            if (string.IsNullOrWhiteSpace(serverKey))
            {
                _logger.LogWarning("Could not generate server key");
                return false;
            }

            const string endpoint = "activations";
            
            var requestDto = new ActivationRequestDto
            {
                ApiKey = apiKey,
                ServerKey = serverKey
            };

            _logger.LogInformation("Attempting login with server key: {ServerKey}", serverKey);

            var response = await _httpClient.PostAsJsonAsync(endpoint, requestDto);
            
            // Fake delay for UI
            await Task.Delay(MillisecondsFakeDelay);
            
            if (!response.IsSuccessStatusCode)
            {
                _logger.LogWarning("Login failed with status code: {StatusCode}", response.StatusCode);
                return false;
            }

            var activationResponse = await response.Content.ReadFromJsonAsync<ActivationResponseDto>();

            if (activationResponse is null)
            {
                _logger.LogWarning("Received null activation response");
                return false;
            }

            _cloudCustomer = new CloudCustomer
            {
                ApiKey = apiKey,
                CustomerName = activationResponse.CustomerName,
                GuidCustomer = activationResponse.GuidCustomer
            };

            // Encrypted with the first key set as dashed hex; CloudModuleService decrypts it with
            // the same defaults before sending it as a header.
            var encryptedApiKey = _cryptoService.Encrypt(apiKey);
            await _propertiesService.SetPropertiesAsync("PrilaTo.SelvaVel.ApiKey", encryptedApiKey);

            OnCloudCustomerChanged?.Invoke(this, new EventArgs());
            
            _logger.LogInformation("Successfully logged in customer: {CustomerName}",
                activationResponse.CustomerName);
            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error during login process");
            return false;
        }
    }

    /// <summary>
    /// If saving the blank key throws, the customer is not cleared, no event fires and false is
    /// returned.
    /// </summary>
    public async Task<bool> LogoutAsync()
    {
        try
        {
            // Clear the stored API key
            await _propertiesService.SetPropertiesAsync("PrilaTo.SelvaVel.ApiKey", string.Empty);
            _cloudCustomer = null;

            OnCloudCustomerChanged?.Invoke(this, new EventArgs());

            _logger.LogInformation("User logged out successfully");
            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error during logout");
            return false;
        }
    }
}
