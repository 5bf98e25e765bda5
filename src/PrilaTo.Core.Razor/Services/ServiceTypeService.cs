/*
 * Thin wrapper over ApiService for the service-type endpoints: list, fetch by id, update and
 * create.
 */
using System.Net.Http.Json;
using System.Text.Json;
using PrilaTo.Core.Dto.Models;
using PrilaTo.Core.Razor.Extensions;

namespace PrilaTo.Core.Razor.Services;

public class ServiceTypeService
{
    private readonly ApiService _apiService;

    public ServiceTypeService(ApiService apiService)
    {
        _apiService = apiService;
    }
    
    public async Task<List<ServiceTypeDto>> GetServiceTypesAsync()
    {
        // A null response becomes an empty list, so callers can iterate without a null check.
        return await _apiService.GetAsync<List<ServiceTypeDto>>("api.ms/core/servicetypes") ?? [];
    }
    
    public async Task<ServiceTypeDto> GetServiceTypeByIdAsync(int id)
    {
        return await _apiService.GetAsync<ServiceTypeDto>($"api.ms/core/servicetypes/{id}");
    }

    public async Task<ServiceTypeDto> UpdateServiceTypeAsync(ServiceTypeDto serviceType)
    {
        // The route id is taken from the DTO itself, so IdServiceType must be set before updating.
        return await _apiService.PutAsync<ServiceTypeDto>($"api.ms/core/servicetypes/{serviceType.IdServiceType}", serviceType);
    }

    public async Task<ServiceTypeDto> CreateServiceTypeAsync(ServiceTypeDto serviceType)
    {
        return await _apiService.PostAsync<ServiceTypeDto>("api.ms/core/servicetypes", serviceType);
    }
}
