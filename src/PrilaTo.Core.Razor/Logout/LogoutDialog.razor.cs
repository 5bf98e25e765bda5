/*
 * Dialog that asks the user to confirm logging out and shows the logged-in user's display name;
 * Submit calls ApiService.Logout and Cancel closes the dialog, and each gives a click vibration
 * first.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;
using PrilaTo.Core.Razor.Services;

namespace PrilaTo.Core.Razor.Logout;

public partial class LogoutDialog : ComponentBase
{

    [Inject] IVibratorService Vibrator { get; set; } = null!;
    [Inject] ApiService ApiService { get; set; } = null!;
    [CascadingParameter] private IMudDialogInstance? MudDialog { get; set; }

    private string UserDisplayName { get; set; } = string.Empty;

    protected override void OnParametersSet()
    {
        // Falls back to an empty name when no user is logged in.
        UserDisplayName = ApiService.LoggedInUser?.DisplayName ?? string.Empty;
    }

    private async void Submit()
    {
        Vibrator.Click();
        await ApiService.Logout();
    }

    private void Cancel()
    {
        Vibrator.Click();
        MudDialog!.Cancel();
    }
}
