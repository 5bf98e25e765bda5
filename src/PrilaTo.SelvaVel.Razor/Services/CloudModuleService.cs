/*
 * Fetches the customer's module list and the default module list from the cloud API and classifies
 * each listed module against what is installed locally. Both refresh methods skip the server and
 * store empty lists when CloudCustomerService reports no login. Otherwise the private fetch
 * methods read the encrypted API key from properties, decrypt it and send it in an ApiKey header.
 * RefreshModulesAsync then compares each module with the ModuleInformationService entries and its
 * decrypted licence to set a ModuleListState. Modules and Defaults expose the cached lists, which
 * each refresh replaces with new list objects.
 */
using System.Net.Http.Json;
using System.Text.Json;
using PrilaTo.SelvaVel.Razor.Models;
using PrilaTo.Shared.MinesServerCloud.Dtos;
using PrilaTo.Shared.MinesServerCloud.Enums;

namespace PrilaTo.SelvaVel.Razor.Services;

public class CloudModuleService
{
    private readonly HttpClient _httpClient;
    private readonly ILogger<CloudModuleService> _logger;
    private readonly PropertiesService _propertiesService;
    private readonly CloudCustomerService _cloudCustomerService;
    private readonly CryptoService _cryptoService;
    private readonly ModuleManifestService _moduleManifestService;
    private readonly ModuleInformationService _moduleInformationService;

    /// <summary>
    /// Replaced rather than updated by each refresh, so a caller still holding an earlier list
    /// keeps the earlier items and states.
    /// </summary>
    private List<ModuleListItemDto> _modules = [];

    private List<ModuleListItemDto> _defaults = [];

    public List<ModuleListItemDto> Modules => _modules;

    /// <summary>
    /// Declared nullable, although every assignment in this class stores a non-null list.
    /// </summary>
    public List<ModuleListItemDto>? Defaults => _defaults;

    public CloudModuleService(
        IHttpClientFactory httpClientFactory,
        ILogger<CloudModuleService> logger,
        PropertiesService propertiesService,
        CloudCustomerService cloudCustomerService,
        CryptoService cryptoService,
        ModuleManifestService moduleManifestService,
        ModuleInformationService moduleInformationService)
    {
        _httpClient = httpClientFactory.CreateClient("RetryClient");
        _httpClient.BaseAddress = new Uri("https://cloud-api.example/v1/");
        _logger = logger;
        _propertiesService = propertiesService;
        _cloudCustomerService = cloudCustomerService;
        _cryptoService = cryptoService;
        _moduleManifestService = moduleManifestService;
        _moduleInformationService = moduleInformationService;
    }

    public async Task<List<ModuleListItemDto>> RefreshDefaultsAsync()
    {
        if (_cloudCustomerService.IsLoggedIn)
        {
            _defaults = await GetDefaultsListAsync() ?? [];
        }
        else
        {
            _defaults = [];
        }
        
        return _defaults ?? [];
    }

    /// <summary>
    /// State rules per module, in this order. No local entry means NotInstalled. No versions means
    /// an error is logged and the NotInstalled set during the fetch remains. Otherwise the module
    /// is UpToDate or NeedsUpdate, and any licence problem then overrides that with LicenseInvalid.
    /// </summary>
    public async Task<List<ModuleListItemDto>> RefreshModulesAsync()
    {
        if (_cloudCustomerService.IsLoggedIn)
        {
            _modules = await GetModuleListAsync() ?? [];
        }
        else
        {
            _modules = [];
        }

        var moduleInformations = _moduleInformationService.ModuleInformations;
        
        foreach (var module in _modules)
        {
            // Matches on module GUID; if several local entries share it, the first one wins.
            var moduleInformation = moduleInformations.FirstOrDefault(m => m.GuidModule == module.GuidModule);
            
            if (moduleInformation == null)
            {
                module.State = ModuleListState.NotInstalled;
                continue;
            }

            // Ranks versions numerically by major, minor and patch, so 1.10.0 comes before 1.9.3,
            // which a string sort would reverse. A negative component makes the Version
            // constructor throw, and that exception is not caught here.
            var newestModuleVersion = module.ModuleVersions.OrderByDescending(m => new Version(m.VersionMajor, m.VersionMinor, m.VersionPatch)).FirstOrDefault();
            
            if (newestModuleVersion == null)
            {
                _logger.LogError("NewestModuleVersion not found for module {ModuleGuid}", module.GuidModule);
                continue;
            }
            
            module.State = ModuleListState.UpToDate;

            // Only version ids are compared, so any installed version that differs from the newest
            // listed one counts as NeedsUpdate.
            if (moduleInformation.GuidModuleVersion != newestModuleVersion.GuidModuleVersion)
            {
                module.State = ModuleListState.NeedsUpdate;
            }
            
            // The licence text comes from the cloud item, not the local entry, and is decrypted
            // with the first key set. A Decrypt or JSON exception is not caught here, so it aborts
            // the loop after _modules has already been replaced.
            var licenceInformation = _cryptoService.Decrypt(module.ModuleInformation.LicenceInformation);

            if (string.IsNullOrEmpty(licenceInformation))
            {
                module.State = ModuleListState.LicenseInvalid;
                continue;
            }
            
            var licenceObject = JsonSerializer.Deserialize<LicenceInformation>(licenceInformation);

            if (licenceObject == null)
            {
                module.State = ModuleListState.LicenseInvalid;
            }
            else
            {
                // Compared with the local clock, so any expiry timestamp earlier than now marks
                // the licence invalid.
                if (licenceObject.ExpirationDate < DateTime.Now)
                {
                    module.State = ModuleListState.LicenseInvalid;
                }

                // Only exactly zero seats is rejected; the seat count is compared with nothing
                // else.
                if (licenceObject.Seats == 0)
                {
                    module.State = ModuleListState.LicenseInvalid;
                }
            }
        }
        
        return _modules ?? [];
    }

    /// <summary>
    /// Returns an empty list, never null, in each failure case: no stored key, a null decryption
    /// result, a non-success status (EnsureSuccessStatusCode throws into the catch) or any other
    /// exception.
    /// </summary>
    private async Task<List<ModuleListItemDto>> GetDefaultsListAsync()
    {
        try
        {
            var endpoint = $"ModuleListItems/Defaults";
            var request = new HttpRequestMessage(HttpMethod.Get, endpoint);

            // Hole den Customer API Key aus den Eigenschaften und füge ihn als Header hinzu
            var customerApiKeyEncrypted = await _propertiesService.GetPropertiesAsync("PrilaTo.SelvaVel.ApiKey");

            // A stored empty string still passes this check and goes to Decrypt; any exception
            // from it lands in the catch below.
            if (customerApiKeyEncrypted is { Value: not null })
            {
                var customerApiKey = _cryptoService.Decrypt(customerApiKeyEncrypted.Value);
                
                if(customerApiKey == null)
                {
                    return [];
                }
                
                request.Headers.Add("ApiKey", customerApiKey);
            }
            else
            {
                return [];
            }

            // Führe die Anforderung aus
            var response = await _httpClient.SendAsync(request);
            response.EnsureSuccessStatusCode();

            var modules = await response.Content.ReadFromJsonAsync<List<ModuleListItemDto>>();
            return modules ?? [];
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error getting default module list");
            return [];
        }
    }
    
    /// <summary>
    /// Same request flow as GetDefaultsListAsync but against ModuleListItems. Every returned item
    /// starts as NotInstalled, and RefreshModulesAsync changes that only for modules it finds
    /// installed.
    /// </summary>
    private async Task<List<ModuleListItemDto>> GetModuleListAsync()
    {
        try
        {
            var endpoint = $"ModuleListItems";
            var request = new HttpRequestMessage(HttpMethod.Get, endpoint);

            // Hole den Customer API Key aus den Eigenschaften und füge ihn als Header hinzu
            var customerApiKeyEncrypted = await _propertiesService.GetPropertiesAsync("PrilaTo.SelvaVel.ApiKey");

            if (customerApiKeyEncrypted is { Value: not null })
            {
                var customerApiKey = _cryptoService.Decrypt(customerApiKeyEncrypted.Value);
                
                if(customerApiKey == null)
                {
                    return [];
                }
                
                request.Headers.Add("ApiKey", customerApiKey);
            }
            else
            {
                return [];
            }

            // Führe die Anforderung aus
            var response = await _httpClient.SendAsync(request);
            response.EnsureSuccessStatusCode();

            var modules = await response.Content.ReadFromJsonAsync<List<ModuleListItemDto>>();
            if (modules is not null)
            {
                foreach (var module in modules)
                {
                    module.State = ModuleListState.NotInstalled;
                }
            }
                
            return modules ?? [];
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error getting module list");
            return [];
        }
    }
}
