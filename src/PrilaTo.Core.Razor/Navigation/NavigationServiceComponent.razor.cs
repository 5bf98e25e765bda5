/*
 * Forwards URLs raised by the NavigationService's OnNavigationChanged event to the
 * NavigationManager. It subscribes in OnInitialized and unsubscribes in Dispose.
 */
using Microsoft.AspNetCore.Components;
using PrilaTo.Core.Razor.Services;

namespace PrilaTo.Core.Razor.Navigation;

public class NavigationServiceComponent : ComponentBase, IDisposable
{
    [Inject] private ApplicationService ApplicationService { get; set; } = null!;
    [Inject] private Services.NavigationService NavigationService { get; set; } = null!;
    [Inject] private NavigationManager NavigationManager { get; set; } = null!;

    protected override void OnInitialized()
    {
        NavigationService.OnNavigationChanged += OnNavigationChanged;
    }

    public void Dispose()
    {
        // Detaching here stops the service from holding this component and calling NavigateTo
        // after it is gone.
        NavigationService.OnNavigationChanged -= OnNavigationChanged;
    }

    private void OnNavigationChanged(string url)
    {
        // Any exception from NavigateTo is swallowed, so a failed navigation leaves the current
        // page as it is.
        try
        {
            NavigationManager.NavigateTo(url);
        }
        catch
        {
            // ignored
        }
    }
}
