/*
 * Icon button that opens LogoutDialog full-screen with no header and discards the returned dialog
 * reference.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace PrilaTo.Core.Razor.Logout;

public partial class LogoutIconButton : ComponentBase
{

    [Inject] private IDialogService DialogService { get; set; } = null!;

    private async void Logout()
    {
        var options = new DialogOptions() { NoHeader = true, FullScreen = true };
        _ = await DialogService.ShowAsync<LogoutDialog>("", options);
    }
}
