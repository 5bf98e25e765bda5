using System.Runtime.CompilerServices;
using PrilaTo.Logging.Dto;
using PrilaTo.Logging.Dto.Enums;
using System.Threading.Tasks;
using System.Web;

namespace PrilaTo.Core.Razor.Services;

/// <summary>
/// Service for logging messages and exceptions. Logs inner exceptions and sends logs to the API. Wraps the API logging service.
/// </summary>
public class MsLoggingService<T> where T : class
{
    readonly ApiService _apiService;
    private readonly ApplicationService _applicationService;

    public MsLoggingService(ApiService apiService, ApplicationService applicationService)
    {
        _apiService = apiService;
        _applicationService = applicationService;
    }

    /// <summary>
    /// Logs a debug message.
    /// </summary>
    public async Task DebugAsync(string message,
        [CallerMemberName] string memberName = "",
        [CallerLineNumber] int lineNumber = 0
        )
    {
        await LogAsync(LogLevel.Debug, message, source: GetSource(typeof(T), memberName, lineNumber));
    }

    /// <summary>
    /// Logs a warning message.
    /// </summary>
    public async Task WarningAsync(string message,
        [CallerMemberName] string memberName = "",
        [CallerLineNumber] int lineNumber = 0
    )
    {
        await LogAsync(LogLevel.Warning, message, source: GetSource(typeof(T), memberName, lineNumber));
    }
    
    /// <summary>
    /// Logs an information message.
    /// </summary>
    public async Task InfoAsync(string message,
        [CallerMemberName] string memberName = "",
        [CallerLineNumber] int lineNumber = 0
        )
    {
        await LogAsync(LogLevel.Info, message, source: GetSource(typeof(T), memberName, lineNumber));
    }

    /// <summary>
    /// Logs an error message.
    /// </summary>
    public async Task ErrorAsync(string message, Exception? ex = null,
        [CallerMemberName] string memberName = "",
        [CallerLineNumber] int lineNumber = 0
        )
    {
        await LogAsync(LogLevel.Error, message, ex, source: GetSource(typeof(T), memberName, lineNumber));
    }

    /// <summary>
    /// Logs a message and an optional exception.
    /// </summary>
    public async Task LogAsync(LogLevel logLevel, string? message, Exception? ex = null, string? source = null, bool isInnerException = false)
    {
        // Each exception in the chain becomes its own log entry, parent first; the inner ones
        // carry no message and are marked as inner.
        var log = CreateMsLog(logLevel, message, ex, source, isInnerException);

        //Log the parent exception
        await LogAsync(log);

        //Log the inner exception
        if (ex?.InnerException != null) await LogAsync(logLevel, null, ex.InnerException, source, true);
    }
    
    /// <summary>
    /// Logs an API log.
    /// </summary>
    public async Task LogAsync(MsLogDto log)
    {
        // Any failure, including a non-success status from EnsureSuccessStatusCode, is only
        // written to the console, so logging never throws to the caller.
        try
        {
            // Nothing is sent while logged out, and such logs are dropped silently rather than
            // queued.
            if (!await _apiService.IsLoggedInAsync()) return;

            const string requestUri = "api.ms/logging";
            (await _apiService.PostAsync(requestUri, log)).EnsureSuccessStatusCode();
        }
        catch(Exception  ex)
        {
            Console.WriteLine(ex.Message);
        }
    }
    
    /// <summary>
    /// Builds the query string for the provided log filter.
    /// </summary>
    private string ToQueryString(MsLogFilterDto logFilter)
    {
        var queryParams = new List<string>();

        // Zero or negative values mean no filter, so those parameters are left out entirely.
        if (logFilter.LogLevel > 0)
            queryParams.Add($"{nameof(logFilter.LogLevel)}={logFilter.LogLevel}");

        // The round-trip format keeps full precision and the offset, for example
        // 2000-01-02T03:04:05.0000000Z for a UTC value; escaped, so an offset's '+' stays a plus.
        if (logFilter.StartDate.HasValue)
            queryParams.Add($"{nameof(logFilter.StartDate)}={Uri.EscapeDataString(logFilter.StartDate.Value.ToString("o"))}"); // ISO 8601 format

        if (logFilter.EndDate.HasValue)
            queryParams.Add($"{nameof(logFilter.EndDate)}={Uri.EscapeDataString(logFilter.EndDate.Value.ToString("o"))}");

        if (logFilter.IdClient > 0)
            queryParams.Add($"{nameof(logFilter.IdClient)}={logFilter.IdClient}");

        // Text filters are escaped so values with '&' or '=' cannot split the query.
        if (!string.IsNullOrEmpty(logFilter.Source))
            queryParams.Add($"{nameof(logFilter.Source)}={Uri.EscapeDataString(logFilter.Source)}");

        if (!string.IsNullOrEmpty(logFilter.Message))
            queryParams.Add($"{nameof(logFilter.Message)}={Uri.EscapeDataString(logFilter.Message)}");

        if (!string.IsNullOrEmpty(logFilter.Exception))
            queryParams.Add($"{nameof(logFilter.Exception)}={Uri.EscapeDataString(logFilter.Exception)}");

        if (!string.IsNullOrEmpty(logFilter.StackTrace))
            queryParams.Add($"{nameof(logFilter.StackTrace)}={Uri.EscapeDataString(logFilter.StackTrace)}");

        if (logFilter.Take > 0)
            queryParams.Add($"{nameof(logFilter.Take)}={logFilter.Take}");

        if (logFilter.Skip > 0)
            queryParams.Add($"{nameof(logFilter.Skip)}={logFilter.Skip}");

        // An empty filter yields an empty string, giving a request ending in a bare '?'.
        return string.Join("&", queryParams);
    }
    
    /// <summary>
    /// Gets friendly representation of the source (class, member & line number).
    /// </summary>
    private string GetSource(Type type, string memberName, int lineNumber)
    {
        var className = type.FullName;
        // For example a class A.B with member Save at line 40 gives "A.B.Save:40"; the line comes
        // from the caller's call site.
        return $"{className}.{memberName}:{lineNumber}";
    }

    /// <summary>
    /// Gets the latest API logs.
    /// </summary>
    public async Task<List<MsLogDto>> GetLogsAsync(MsLogFilterDto? logFilter = null)
    {
        try
        {
            var requestUri = "api.ms/logging";
            if (logFilter != null)
            {
                var queryString = ToQueryString(logFilter);
                requestUri = $"{requestUri}?{queryString}";
            }
            // A null body or any exception yields an empty list, so callers cannot tell failure
            // from no logs.
            return await _apiService.GetAsync<List<MsLogDto>>(requestUri) ?? new List<MsLogDto>();
        }
        catch (Exception ex)
        {
            Console.WriteLine($"Error getting Logs: {ex.Message}");
        }
        return new List<MsLogDto>();
    }
    
    /// <summary>
    /// Creates an API log.
    /// </summary>
    private MsLogDto CreateMsLog(LogLevel logLevel, string? message, Exception? ex, string? source, bool isInnerException)
    {
        var applicationName = _applicationService.ApplicationName;
        // The user ID is captured per log entry, so inner-exception entries carry the same user as
        // their parent.
        var idUserFromClaims = _apiService.GetIdUserFromClaims();
        var log = new MsLogDto
        {
            LogLevel = (int)logLevel,
            Message = message,
            Source = $"App: {applicationName} | IdUser: {idUserFromClaims} | Source: {source}",
            Timestamp = DateTime.Now
        };

        if (ex != null)
        {
            // Only the message and stack trace are kept; the exception type is not recorded.
            log.Exception = isInnerException ? "Inner Exception: " + ex.Message : "Exception: " + ex.Message;
            log.StackTrace = ex.StackTrace;
        }

        return log;
    }
}
