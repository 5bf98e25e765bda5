using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using PrilaTo.Core.Razor.Extensions;
using PrilaTo.Logging.Dto;
using PrilaTo.Workflow.Dto;
using PrilaTo.Workflow.Dto.Requests;

namespace PrilaTo.Core.Razor.Services;

public class MsWorkflowService
{
    private readonly MsLoggingService<MsWorkflowService> _msLogging;

    private readonly ApiService _apiService;

    public MsWorkflowService(MsLoggingService<MsWorkflowService> msLogging, ApiService apiService)
    {
        _msLogging = msLogging;
        _apiService = apiService;
    }

    /// <summary>
    /// Retrieves all manual workflow definitions for a specific table.
    /// </summary>
    /// <param name="table">The ID of the table to retrieve the definitions for.</param>
    /// <returns>A list of WorkflowDefinitionDto objects representing the manual workflow definitions for the specified table. Returns null if an error occurs.</returns>
    public async Task<List<WorkflowDefinitionDto>> GetManualWorkflowDefinitionsForTableAsync(int table)
    {
        try
        {
            // Exceptions are logged and turned into null, so a null result means an error, not an
            // empty list.
            var requestUri = $"api.ms/workflows?table={table}";
            return await _apiService.GetAsync<List<WorkflowDefinitionDto>>(requestUri);
        }
        catch (Exception ex)
        {
            await _msLogging.ErrorAsync($"Failed to get manual workflow definitions for table {table}", ex,
                nameof(GetManualWorkflowDefinitionsForTableAsync));
            return null;
        }
    }
}
