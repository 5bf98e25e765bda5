/*
 * Shows a password setting that, when given a Name, loads its stored string through
 * MsPropertyService on init. With AutoSave on, it writes each edit back to the store before
 * passing it to the parent through PasswordChanged. A _loading flag is raised around every store
 * call and cleared in a finally block, with StateHasChanged re-rendering before and after so the
 * busy state shows.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using PrilaTo.Core.Razor.Services;
using MudBlazor;

namespace PrilaTo.Core.Razor.Settings;

public partial class SettingsPassword
{
    #region [=====CONSTRUCTORS / FIELDs / PROPERTIEs / SETTINGS / PARAMETERS =====]

    [Inject]
    private MsPropertyService MsPropertyService { get; set; } = null!;

    [Parameter]
    public bool Disabled { get; set; }

    [Parameter]
    public string Name { get; set; } = string.Empty;

    [Parameter, EditorRequired]
    public string Caption { get; set; } = string.Empty;

    [Parameter]
    public string Password { get; set; } = string.Empty;

    [Parameter]
    public EventCallback<string> PasswordChanged { get; set; }

    [Parameter]
    public bool AutoSave { get; set; } = true;

    private bool _loading;

    #endregion

    protected override async Task OnInitializedAsync()
    {
        // With an empty Name nothing is loaded, and the Password given by the parent stays as it
        // is.
        if(string.IsNullOrEmpty(this.Name))
        {
            return;
        }

        try
        {
            this._loading = true;
            this.StateHasChanged();
            var value = await this.MsPropertyService.GetStringAsync(this.Name);

            if(value != null)
            {
                this.Password = value;
                await this.PasswordChanged.InvokeAsync(this.Password);

                this._loading = false;
            }
        }
        finally
        {
            this._loading = false;
            this.StateHasChanged();
        }
    }

    private async Task ValueChanged(string value)
    {
        try
        {
            this._loading = true;
            this.StateHasChanged();

            // Saving is skipped when AutoSave is off or Name is empty; a failed save returns
            // before Password is set, so the parent keeps the old value.
            if (this.AutoSave && !string.IsNullOrEmpty(this.Name))
            {
                var allOk = await this.MsPropertyService.SetStringAsync(this.Name, value);

                if(!allOk)
                {
                    return;
                }
            }

            this.Password = value;
            await this.PasswordChanged.InvokeAsync(value);
        }
        finally
        {
            this._loading = false;
            this.StateHasChanged();
        }
    }
}
