using System.Text.Json;
using Microsoft.JSInterop;

namespace PrilaTo.Core.Razor.Services;


/// <summary>
/// Wraps browser JavaScript calls for storage, time zone, links and culture.
/// </summary>
public partial class JsRuntimeService
{
    private readonly Lazy<Task<IJSObjectReference>> _timeZoneJsModuleTask;
    private readonly IJSRuntime _jsRuntime;

    public JsRuntimeService(IJSRuntime jsRuntime)
    {
        _jsRuntime = jsRuntime;
        
        // The time zone module is imported once, on first use, and the same task is reused
        // afterwards.
        _timeZoneJsModuleTask = new Lazy<Task<IJSObjectReference>>(() => _jsRuntime.InvokeAsync<IJSObjectReference>("import", "./_content/PrilaTo.Core.Razor/js/timezone.js").AsTask());

        // Asks the page without blocking: the page's answer comes back on the dispatcher that
        // builds this service, so waiting for it here would never end. Until it arrives, and when
        // it is null, the user agent is empty and both flags are false.
        _ = ReadUserAgentAsync();
    }

    private async Task ReadUserAgentAsync()
    {
        UserAgent = await _jsRuntime.InvokeAsync<string>("getUserAgent") ?? string.Empty;
        IsWebView2 = UserAgent.Contains("wv2");
        IsHeadless = UserAgent.Contains("Mozilla/5.0 (Headless;");
    }
    
    public string UserAgent { get; private set; } = string.Empty;
    public bool IsWebView2 { get; private set; }
    public bool IsHeadless { get; private set; }

    /// <summary>
    /// Sets a persistent value in the local storage
    /// </summary>
    /// <param name="key">The key which identifies the value</param>
    /// <param name="value">The value to store in browser - can be any (serializable) type</param>
    public async ValueTask SetLocalStorage<T>(string key, T value)
    {
        // Stored as JSON, the form GetLocalStorage reads back.
        await _jsRuntime.InvokeVoidAsync("localStorage.setItem", key, JsonSerializer.Serialize(value));
    }

    /// <summary>
    /// Removes a given key from the local storage
    /// </summary>
    /// <param name="key">The key describing the value</param>
    public async ValueTask RemoveLocalStorage(string key)
    {
        await _jsRuntime.InvokeVoidAsync("localStorage.removeItem", key);
    }

    /// <summary>
    /// Retrieves a persistent value in the local storage
    /// </summary>
    /// <typeparam name="T">Type of the value to retrieve</typeparam>
    /// <param name="key">The key which identifies the value</param>
    /// <returns>Returns a value from the local storage, or a default instance of that type</returns>
    public async ValueTask<T?> GetLocalStorage<T>(string key)
    {
        var value = await _jsRuntime.InvokeAsync<string>("localStorage.getItem", key);

        try
        {
            // Missing keys and values that are not valid JSON for T both return default.
            return value == null ? default : JsonSerializer.Deserialize<T>(value);
        }
        catch
        {
            return default;
        }
    }

    /// <summary>
    /// Gets the current time zone of the browser
    /// </summary>
    public async Task<string> GetTimeZoneAsync()
    {
        var module = await _timeZoneJsModuleTask.Value;
        return await module.InvokeAsync<string>("GetTimeZone");
    }
    
    public async Task OpenExternalLink(string url, bool target)
    {
        // The meaning of target is decided by the JavaScript helper.
        await _jsRuntime.InvokeVoidAsync("jsObjectHelper.OpenExternalLink", url, target);
    }
    
    public async Task SetLanguage(string culture)
    {
        // The new culture takes effect according to the JavaScript BlazorCulture helper.
        await _jsRuntime.InvokeVoidAsync("BlazorCulture.set", culture);
    }
}
