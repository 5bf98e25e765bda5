/*
 * A layout component that subscribes to the API service's logout event when initialized and
 * unsubscribes when disposed. On logout it forces a full navigation to the login route and shows
 * an info snackbar.
 */
using Microsoft.AspNetCore.Components;
using PrilaTo.Core.Razor.Services;
using MudBlazor;

namespace PrilaTo.Core.Razor.Layouts;

public partial class TopbarLayoutNoScroll : LayoutComponentBase, IDisposable
{
    private bool _loading;

    protected override void OnInitialized()
    {
        // This handler stays attached until Dispose runs, so the service keeps a reference to this
        // layout until then.
        ApiService.OnLogout += ApiService_OnLogout;
    }

    private void ApiService_OnApiCallCompleted(object? sender, EventArgs e)
    {
        InvokeAsync(() =>
        {
            _loading = false;
            StateHasChanged();
        });
    }

    private void ApiService_OnApiCallStarted(object? sender, EventArgs e)
    {
        InvokeAsync(() =>
        {
            _loading = true;
            StateHasChanged();
        });
    }

    private void ApiService_OnLogout(object? sender, EventArgs e)
    {
        // forceLoad reloads the app from the server instead of routing on the client, so in-memory
        // client state is dropped.
        NavigationManager.NavigateTo("WasmLogin", forceLoad: true);
        Snackbar.Add("Sie wurden erfolgreich abgemeldet.", Severity.Info);
    }

    [Inject]
    private ISnackbar Snackbar { get; set; } = default!;

    [Inject]
    private ThemeService ThemeService { get; set; } = default!;

    [Inject]
    private NavigationManager NavigationManager { get; set; } = default!;

    [Inject]
    private ApiService ApiService { get; set; } = default!;

    public void Dispose()
    {
        // Removing the same handler that OnInitialized added stops calls into a disposed layout.
        ApiService.OnLogout -= ApiService_OnLogout;
    }

    /// <summary>
    /// Plain objects compared by reference, so each one serves as a unique key.
    /// </summary>
    public static object TopbarSection = new();
    public static object ContentSection = new();
}
