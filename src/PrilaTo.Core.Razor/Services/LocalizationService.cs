/*
 * Switches the app's culture and reads it back. SetCulture sets the default culture and UI culture
 * for new threads, stores the culture name through the local-storage manager, then raises the
 * language-changed notification. GetCurrentCulture reads the stored name when running in a browser
 * and the thread default otherwise.
 */
using Blazor.WebAssembly.DynamicCulture.LocalizationManager;
using Blazor.WebAssembly.DynamicCulture.Services;

namespace PrilaTo.Core.Razor.Services;

public class LocalizationService
{
    private readonly ILocalizationService _localizationService;
    private readonly LocalizationLocalStorageManager _localizationLocalStorageManager;
    
    public LocalizationService(
        ILocalizationService localizationService,
        LocalizationLocalStorageManager localizationLocalStorageManager)
    {
        _localizationService = localizationService;
        _localizationLocalStorageManager = localizationLocalStorageManager;
    }
    
    public async Task SetCulture(string culture)
    {
        var currentCulture = new System.Globalization.CultureInfo(culture);
        System.Globalization.CultureInfo.DefaultThreadCurrentUICulture = currentCulture;
        System.Globalization.CultureInfo.DefaultThreadCurrentCulture = currentCulture;
        await _localizationLocalStorageManager.SetBlazorCultureAsync(currentCulture.Name);
        // Raised last, so listeners already see the new defaults and the stored name when they
        // react.
        _localizationService.InvokeLanguageChanged(currentCulture);
    }
    
    public async Task<string?> GetCurrentCulture()
    {
        if (!OperatingSystem.IsBrowser())//Blazor only
        {
            // Outside the browser nothing is read from storage, so this is null until SetCulture
            // or other code assigns a default culture.
            return System.Globalization.CultureInfo.DefaultThreadCurrentCulture?.Name;
        }

        return await _localizationLocalStorageManager.GetBlazorCultureAsync();
    }
}
