using Blazor.WebAssembly.DynamicCulture.Extensions;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using PrilaTo.Core.Razor.Application;
using PrilaTo.Core.Razor.Services;
using MudBlazor.Services;
using Polly;
using Polly.Extensions.Http;

namespace PrilaTo.Core.Razor.Extensions;

public static class ServiceCollectionExtensions
{
    /// <summary>
    /// Registers configuration, the rate-limited HTTP client, app services, MudBlazor and dynamic
    /// localization; call once at startup with the options callback.
    /// </summary>
    public static void AddPrilaToApplication(this IServiceCollection services, Action<PrilaToApplicationConfiguration> configureOptions)
    {
        // Bind the configuration options provided by the user
        services.Configure(configureOptions);

        // Make the configuration available to the services
        services.AddScoped(sp => sp.GetRequiredService<IOptions<PrilaToApplicationConfiguration>>().Value);
        
        // See: https://www.pollydocs.org/index.html#keyfeatures
        services.AddHttpClient("RetryClient", (sp, client) =>
        {
            // Each request through this client fails after 30 seconds, even while queued behind
            // the rate limit.
            client.Timeout = TimeSpan.FromSeconds(30);
        })
        .AddPolicyHandler(GetRateLimitPolicy());  // Choose based on your API's rate limit policy        

        // Add services
        services.AddSingleton<ApplicationService>();
        // Open generic registration, so one singleton is created per closed type argument.
        services.AddSingleton(typeof(MsLoggingService<>));
        services.AddSingleton<MsPropertyService>();
        services.AddSingleton<UserService>();
        services.AddSingleton<MsUserRightService>();
        services.AddSingleton<NavigationService>();
        services.AddSingleton<ThemeService>();
        services.AddSingleton<DrawerService>();
        // The snackbar service is scoped while most others are singletons; a singleton that takes
        // it as a dependency would capture one scope's instance.
        services.AddScoped<MsSnackbarService>();
        services.AddSingleton<MsWorkflowService>();
        // These call the page's JavaScript, so they live per page (scope) as IJSRuntime does.
        services.AddScoped<WebView2CommunicationService>();
        services.AddScoped<JsRuntimeService>();
        services.AddSingleton<ApiService>();
        services.AddScoped<LocalizationService>();   
        services.AddSingleton<INativeAlertService, NativeAlertService>();
        services.AddSingleton<AnimatedIconService>();
        services.AddSingleton<MsShortCutService>();
        services.AddSingleton<MsIdentificationTagsService>();
        services.AddSingleton<MsBarcodeService>();
        services.AddSingleton<ServiceTypeService>();
        
        services.AddSingleton<EasyjobColorsService>();
        
        // Business services
        services.AddSingleton<StockTypeService>();
        services.AddSingleton<StockItemService>();
        services.AddSingleton<StockService>();

        // Add MudBlazor
        services.AddMudServices(config =>
        {
            // Snackbars stay visible for 10 seconds and fade in and out over half a second each,
            // stacking oldest first at the bottom left.
            config.SnackbarConfiguration.PositionClass = MudBlazor.Defaults.Classes.Position.BottomLeft;
            config.SnackbarConfiguration.PreventDuplicates = false;
            config.SnackbarConfiguration.NewestOnTop = false;
            config.SnackbarConfiguration.ShowCloseIcon = true;
            config.SnackbarConfiguration.VisibleStateDuration = 10000;
            config.SnackbarConfiguration.HideTransitionDuration = 500;
            config.SnackbarConfiguration.ShowTransitionDuration = 500;
            config.SnackbarConfiguration.SnackbarVariant = MudBlazor.Variant.Filled;
        });
        

        // Add localization services
        services.AddLocalization();

        // Add localization support
        services.AddLocalizationDynamic(options =>
        {              
            // English is used when the stored or requested culture is not one of the three
            // supported ones.
            options.SetDefaultCulture("en"); 
            options.AddSupportedCultures( [ "de", "en", "fr" ]
            );

            // UI cultures mirror the formatting cultures, so resource lookup and number/date
            // formatting stay on the same language.
            options.AddSupportedUICultures(
            [
                "de", "en", "fr"
            ]);
        });

    }   
    
    // Exponential backoff strategy configuration with retry policy
    private static IAsyncPolicy<HttpResponseMessage> GetRetryPolicy()
    {
        // Retries five times with waits of 2, 4, 8, 16 and 32 seconds, which is 62 seconds of
        // waiting on top of the request time.
        return HttpPolicyExtensions
            .HandleTransientHttpError()
            .WaitAndRetryAsync(5, retryAttempt => TimeSpan.FromSeconds(Math.Pow(2, retryAttempt)));  // Exponential backoff
    }
    
    // After 10 consecutive failures, stop making requests for 30 seconds
    private static IAsyncPolicy<HttpResponseMessage> GetCircuitBreakerPolicy()
    {
        // Counts consecutive transient failures (5xx, 408 or HttpRequestException); the eleventh
        // call after ten failures is rejected until 30 seconds pass.
        return HttpPolicyExtensions
            .HandleTransientHttpError()
            .CircuitBreakerAsync(10, TimeSpan.FromSeconds(30));  
    }
    
    // 100 requests per second, with a burst of up to 50 requests
    private static IAsyncPolicy<HttpResponseMessage> GetRateLimitPolicy()
    {
        // Calls over the limit are rejected by Polly with a rate-limit exception rather than
        // queued, so callers must handle that failure.
        return Policy.RateLimitAsync<HttpResponseMessage>(
            numberOfExecutions: 100,               // Limit to 100 requests
            perTimeSpan: TimeSpan.FromSeconds(1),  // Per second
            maxBurst: 50                           // Burst limit: Max 50 requests in an initial burst
        );
    }

}
