/*
 * Root page that starts a system check on load, fetches the admin users once the check passes, and
 * handles login by navigating to the dashboard or showing an error. It subscribes to the check
 * service's change event before starting the check and unsubscribes on dispose.
 */
using Microsoft.AspNetCore.Components;
using PrilaTo.Core.Dto.Models;
using PrilaTo.Core.Razor.Services;
using PrilaTo.Core.Razor.Wizard.Enums;
using PrilaTo.SelvaVel.Razor.Components.Login;
using PrilaTo.SelvaVel.Razor.Layouts;
using PrilaTo.SelvaVel.Razor.Models;
using PrilaTo.SelvaVel.Razor.Services;
using PrilaTo.SelvaVel.Razor.Systemcheck;

namespace PrilaTo.SelvaVel.Razor.Pages.Home;

[Layout(typeof(SinglePageLayout))]
[Route("/")]
public partial class Home : IDisposable
{
    [Inject] 
    private SystemCheckService SystemCheckService { get; set; } = null!;
    [Inject]
    private AnimatedIconService AnimatedIconService { get; set; } = null!;
    [Inject]
    private LoginService LoginService { get; set; } = null!;
    [Inject] 
    private NavigationManager NavigationManager { get; set; } = null!;
    [Inject]
    private MsSnackbarService SnackbarService { get; set; } = null!;
    private List<UserDto> Users = [];
    private SystemCheckTimeline _systemCheck = null!;


    public void Dispose()
    {
        // Detaching stops the service from invoking the handler on a disposed component.
        SystemCheckService.SystemCheckChanged -= SystemCheckChanged;
    }

    protected override async Task OnInitializedAsync()
    {
        // Subscribing before starting the check lets the handler see changes raised while
        // CheckSystemAsync runs.
        SystemCheckService.SystemCheckChanged += SystemCheckChanged;
        await SystemCheckService.CheckSystemAsync();
    }
    /// <summary>
    /// The event fixes the void signature, so whoever raises the event does not await the user
    /// load.
    /// </summary>
    private async void SystemCheckChanged(object? sender, EventArgs e)
    {
        // Users load only after a passed check; other states just re-render the current check
        // progress.
        if (SystemCheckService.SystemTestState == TestState.Passed)
        {
            await GetUsers();
        }

        StateHasChanged();
    }

    private async Task GetUsers()
    {
        Users = (await LoginService.GetAllAdmins()).ToUserDtos();
        StateHasChanged();
    }

    private void LoginSuccess()
    {
        // false means the navigation does not force a full page reload.
        NavigationManager.NavigateTo("/dashboard", false);
    }

    private void LoginError()
    {
        SnackbarService.AddError("Login fehlgeschlagen");
    }
}
