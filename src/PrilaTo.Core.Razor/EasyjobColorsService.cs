/*
 * Fetches job state and project state color settings through the API service and falls back to
 * built-in default colors. Each fetch method returns its defaults when the call yields null or
 * throws, logging the exception in the latter case, so callers never receive null.
 */
using PrilaTo.Core.Dto.Models;
using PrilaTo.Core.Razor.Services;

/// <summary>
/// Service for fetching Easyjob color settings from core service
/// </summary>
public class EasyjobColorsService
{
    private readonly ApiService _apiService;
    private readonly MsLoggingService<EasyjobColorsService> _logger;

    public EasyjobColorsService(
        ApiService apiService,
        MsLoggingService<EasyjobColorsService> logger)
    {
        _apiService = apiService;
        _logger = logger;
    }

    /// <summary>
    /// Fetch job state colors from service
    /// </summary>
    public async Task<JobStateColorsDto> GetJobStateColorsAsync()
    {
        try
        {
            // The type argument chooses the DTO the response is read into; a null result falls
            // through to the defaults on the next line.
            var colors = await _apiService.GetAsync<JobStateColorsDto>("api.ms/core/colors/jobstates");
            return colors ?? DefaultJobStateColors;
        }
        catch (Exception ex)
        {
            // Any exception from the request or from reading the response ends up here; it is
            // logged with the method name and not rethrown, so the caller continues with the
            // defaults.
            await _logger.ErrorAsync("Error fetching Easyjob colors", ex, nameof(GetJobStateColorsAsync));
            return DefaultJobStateColors;
        }
    }

    /// <summary>
    /// Fetch project state colors from service
    /// </summary>
    public async Task<ProjectStateColorsDto> GetProjectStateColorsAsync()
    {
        try
        {
            // Same pattern as the job state fetch, with its own endpoint and its own fallback
            // object.
            var colors = await _apiService.GetAsync<ProjectStateColorsDto>("api.ms/core/colors/projectstates");
            return colors ?? DefaultProjectStateColors;
        }
        catch (Exception ex)
        {
            await _logger.ErrorAsync("Error fetching Easyjob project state colors", ex, nameof(GetProjectStateColorsAsync));
            return DefaultProjectStateColors;
        }
    }

    /// <summary>
    /// Fallback job state colors, each given as a hex RGB string.
    /// </summary>
    static readonly JobStateColorsDto DefaultJobStateColors = new JobStateColorsDto
    {
        Confirmed = "#B7FFB7",
        Offer = "#FFFF93",
        Rejected = "#FF7575",
        Supplier = "#51A4FF",
        Confirmation = "#FFFFA8",
        Service = "#FF0080",
        MultiSite = "#FFFFFF",
        SupplierOffer = "#C4E4FF",
        InvoiceJob = "#E3CCFF",
        Manufacturing = "#FFFFFF",
        SupplierRejected = "#FCCAB8",
        StockTaking = "#FFFFFF",
        Transfer = "#FFFFFF",
        Calculation = "#FEB95C",
        SupplierPreferred = "#DDEDFF",
        SalesOffer = "#FFFF00",
        SalesConfirmed = "#00FF00",
        SalesRejected = "#FF0000",
        SalesCalculation = "#FEB95C",
        SalesInvoiceJob = "#E3CCFF",
        SalesConfirmation = "#F7F9D9"
    };

    /// <summary>
    /// Project state defaults cover a subset of the job state keys and use the same value for every
    /// key the two sets share.
    /// </summary>
    static readonly ProjectStateColorsDto DefaultProjectStateColors = new ProjectStateColorsDto
    {
        Confirmed = "#B7FFB7",
        Offer = "#FFFF93",
        Rejected = "#FF7575",
        Service = "#FF0080",
        MultiSite = "#FFFFFF",
        Manufacturing = "#FFFFFF",
        StockTaking = "#FFFFFF"
    };
}
