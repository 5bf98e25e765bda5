/*
 * Shows the admin users for a wizard login step and applies the login outcome to the cascaded step
 * and wizard. Admins load once after the first render. Success marks the step successful and
 * advances when the wizard allows it, while failure marks it failed and shows an error.
 */
using PrilaTo.Core.Dto.Models;
using PrilaTo.Core.Razor.Services;
using PrilaTo.Core.Razor.Wizard.Components;
using PrilaTo.Core.Razor.Wizard.Enums;
using Microsoft.AspNetCore.Components;
using PrilaTo.SelvaVel.Razor.Models;
using PrilaTo.SelvaVel.Razor.Services;

namespace PrilaTo.SelvaVel.Razor.Pages.Home.Components;

public partial class LoginContent
{
    #region Services
    [Inject] private MsSnackbarService SnackbarService { get; set; }
    [Inject] private LoginService LoginService { get; set; }
    #endregion
    
    #region Properties
    [CascadingParameter] public WizardStep ParentWizardStep { get; set; }
    [CascadingParameter] public PrilaTo.Core.Razor.Wizard.Wizard ParentWizard { get; set; }
    
    private List<UserDto> Users = new();
    #endregion
    
    #region Implementation of Interface
    
     /// <summary>
     /// Loading only on the first render avoids repeating the fetch on every later render.
     /// </summary>
     protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                await GetUsers();
            }
        }
    #endregion
    
    #region Methodes
    private async Task GetUsers()
    {
        Users = (await LoginService.GetAllAdmins()).ToUserDtos();
        // Needed because data fetched after rendering does not otherwise trigger a re-render.
        StateHasChanged();
    }
    private void LoginSuccess()
    {
        ParentWizardStep.TestState = TestState.Successful;
        // The guard keeps GoNext from running when the wizard reports no next step is allowed.
        if (ParentWizard.CanGoNext())
        {
            ParentWizard.GoNext();
        }
    }

    private void LoginError()
    {
        ParentWizardStep.TestState = TestState.Failed;
        SnackbarService.AddError("Login fehlgeschlagen");
    }
    #endregion
}
