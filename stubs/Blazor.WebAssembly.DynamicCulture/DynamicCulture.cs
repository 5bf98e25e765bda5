// Stand-in for the Blazor.WebAssembly.DynamicCulture package (not served here): only the members
// that PrilaTo.Core.Razor calls. It sets the current cultures and keeps the choice in the
// browser's local storage.
using System.Globalization;
using Blazor.WebAssembly.DynamicCulture.LocalizationManager;
using Blazor.WebAssembly.DynamicCulture.Services;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;

namespace Blazor.WebAssembly.DynamicCulture
{
    public class LocalizationDynamicOptions
    {
        public CultureInfo DefaultCulture { get; private set; } = CultureInfo.InvariantCulture;
        public List<CultureInfo> SupportedCultures { get; } = new();
        public List<CultureInfo> SupportedUICultures { get; } = new();

        public LocalizationDynamicOptions SetDefaultCulture(string culture)
        {
            DefaultCulture = new CultureInfo(culture);
            return this;
        }

        public LocalizationDynamicOptions AddSupportedCultures(params string[] cultures)
        {
            SupportedCultures.AddRange(cultures.Select(c => new CultureInfo(c)));
            return this;
        }

        public LocalizationDynamicOptions AddSupportedUICultures(params string[] cultures)
        {
            SupportedUICultures.AddRange(cultures.Select(c => new CultureInfo(c)));
            return this;
        }
    }
}

namespace Blazor.WebAssembly.DynamicCulture.Extensions
{
    public static class ServiceCollectionExtensions
    {
        public static IServiceCollection AddLocalizationDynamic(this IServiceCollection services, Action<LocalizationDynamicOptions> configure)
        {
            var options = new LocalizationDynamicOptions();
            configure(options);
            services.AddSingleton(options);
            services.AddSingleton<ILocalizationService, LocalizationService>();
            services.AddScoped<LocalizationLocalStorageManager>();
            return services;
        }
    }
}

namespace Blazor.WebAssembly.DynamicCulture.Services
{
    public interface ILocalizationService
    {
        event EventHandler<CultureInfo>? LanguageChanged;
        void InvokeLanguageChanged(CultureInfo culture);
    }

    public class LocalizationService : ILocalizationService
    {
        private readonly LocalizationDynamicOptions _options;

        public LocalizationService(LocalizationDynamicOptions options) => _options = options;

        public event EventHandler<CultureInfo>? LanguageChanged;

        /// <summary>Sets the current cultures (an unsupported one falls back to the default) and tells the listeners.</summary>
        public void InvokeLanguageChanged(CultureInfo culture)
        {
            var chosen = _options.SupportedCultures.Count == 0 || _options.SupportedCultures.Any(c => c.Name == culture.Name)
                ? culture
                : _options.DefaultCulture;
            CultureInfo.CurrentCulture = CultureInfo.DefaultThreadCurrentCulture = chosen;
            CultureInfo.CurrentUICulture = CultureInfo.DefaultThreadCurrentUICulture = chosen;
            LanguageChanged?.Invoke(this, chosen);
        }
    }
}

namespace Blazor.WebAssembly.DynamicCulture.LocalizationManager
{
    public class LocalizationLocalStorageManager
    {
        private const string Key = "BlazorCulture";
        private readonly IJSRuntime _jsRuntime;

        public LocalizationLocalStorageManager(IJSRuntime jsRuntime) => _jsRuntime = jsRuntime;

        public ValueTask SetBlazorCultureAsync(string culture) =>
            _jsRuntime.InvokeVoidAsync("localStorage.setItem", Key, culture);

        public ValueTask<string?> GetBlazorCultureAsync() =>
            _jsRuntime.InvokeAsync<string?>("localStorage.getItem", Key);
    }
}
