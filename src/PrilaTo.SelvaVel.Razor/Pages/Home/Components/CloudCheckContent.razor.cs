/*
 * Lets the user check a cloud key inside a wizard step and marks the cascaded step successful when
 * CloudCustomerService.LoginAsync accepts it. On initialization it reads a stored encrypted
 * property, decrypts it, shows it as Key and tries the same login automatically. Manual checks run
 * through SaveClicked, reached by the save action or the Enter key. Both paths raise _isSaving
 * around the call, and that flag also disables saving. Reset asks for confirmation and then logs
 * out, and two helpers map a TestState to an icon and a colour.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using PrilaTo.SelvaVel.Razor.Services;
using MudBlazor;
using PrilaTo.Core.Razor.Components;
using PrilaTo.Core.Razor.Services;
using PrilaTo.Core.Razor.Wizard.Components;
using PrilaTo.Core.Razor.Wizard.Enums;
using PrilaTo.SelvaVel.Razor.Models;

namespace PrilaTo.SelvaVel.Razor.Pages.Home.Components;

public partial class CloudCheckContent
{
    #region Service
    [Inject] private CryptoService CryptoService { get; set; }
    [Inject] private PropertiesService PropertiesService { get; set; }
    [Inject] private NavigationService NavigationService { get; set; }
    [Inject] private MsSnackbarService SnackbarService { get; set; }

    [Inject] private CloudCustomerService CloudCustomerService { get; set; }
    #endregion
    
    #region Parameter

    /// <summary>
    /// Step whose TestState this component sets to Successful; no path here sets Failed.
    /// </summary>
    [CascadingParameter] public WizardStep ParentWizardStep { get; set; }
    #endregion
    
    #region Properties

    private string Key { get; set; } = string.Empty;
    
    private MudForm Form { get; set; }

    private bool IsValid { get; set; }

    /// <summary>
    /// True while the key is blank or whitespace-only or while a check runs, so Key "  " keeps
    /// saving disabled.
    /// </summary>
    private bool _saveButtonDisabled => string.IsNullOrWhiteSpace(Key) || _isSaving;
    #endregion
    
    #region Implementation of Interface
    protected override async Task OnInitializedAsync()
    {
        try
        {
            _isSaving = true;
            // Rendering before the first await shows the busy state while the property is fetched
            // and the login runs.
            StateHasChanged();
            var encryptedKey = await PropertiesService.GetPropertiesAsync("PrilaTo.SelvaVel.ApiKey");

            // A missing property or empty value skips the automatic login, leaving Key empty and
            // the step state unchanged.
            if (!string.IsNullOrEmpty(encryptedKey?.Value))
            {
                // The decrypted value fills the input and is passed unchanged to the login.
                var key = CryptoService.Decrypt(encryptedKey.Value, false);
                Key = key;
                StateHasChanged();
                if (await CloudCustomerService.LoginAsync(key))
                {
                    ParentWizardStep.TestState = TestState.Successful;
                }
                else
                {
                    SnackbarService.AddError("Prüfung fehlgeschlagen",
                        "Dein Cloud-Key konnte nicht verifiziert werden. Bitte überprüfe den Key und versuche es erneut.");    
                }
            }
        }
        catch
        {
        }
        finally
        {
            // Runs after success, failure or an exception, so the busy flag never stays set.
            _isSaving = false;
            StateHasChanged();
        }
        await base.OnInitializedAsync();
    }
    #endregion
    
    #region Methodes
    private async Task KeyPressed(KeyboardEventArgs e)
    {
        // Only Enter triggers a check; other keys are ignored.
        if (e.Key == "Enter")
        {
            await  SaveClicked();
        }
    }

    private async Task SaveClicked()
    {
        try
        {
            _isSaving = true;
            StateHasChanged();
            // The key is sent exactly as typed, without trimming.
            if (await CloudCustomerService.LoginAsync(Key))
            {
                // The field is cleared only after a successful check; on failure the typed key
                // stays for correction.
                Key = string.Empty;
                ParentWizardStep.TestState = TestState.Successful;
                SnackbarService.AddSuccess("Prüfung erfolgreich","Dein Cloud-Key wurde erfolgreich verifiziert und gespeichert.");
        
            }
            else
            {         
                SnackbarService.AddError("Prüfung fehlgeschlagen", "Dein Cloud-Key konnte nicht verifiziert werden. Bitte überprüfe den Key und versuche es erneut.");
            }
        }
        catch
        {
        }
        finally
        {
            _isSaving = false;
            StateHasChanged();
        }
    }
    
    private async Task ResetApiKeyAsync()
    {
        var answer = await _keyMessageBox.ShowAsync();
        // A null answer ends the reset without logging out or clearing the key.
        if (answer == null)
        {
            return;
        }
        // Logout runs before the key is cleared; the step's TestState is left as it was.
        await CloudCustomerService.LogoutAsync();
        Key = string.Empty;
        StateHasChanged();
    }

        #region Helper
    private string TestState2Icon(TestState testState)
    {
        // Unlisted values fall back to the same circle icon as Waiting.
        return testState switch
        {
            TestState.Waiting => "material-symbols-outlined/circle",
            TestState.Testing => "material-symbols-outlined/hourglass",
            TestState.Successful => "material-symbols-outlined/task_alt",
            TestState.Failed => "material-symbols-outlined/cancel",
            _ => "material-symbols-outlined/circle",
        };
    }

    private Color TestState2Color(TestState testState)
    {
        // Unlisted values fall back to Default, as Waiting does.
        return testState switch
        {
            TestState.Waiting => Color.Default,
            TestState.Testing => Color.Warning,
            TestState.Failed => Color.Error,
            TestState.Successful => Color.Success,
            _ => Color.Default,
            
        };
    }
    
    #endregion

    #endregion
}
