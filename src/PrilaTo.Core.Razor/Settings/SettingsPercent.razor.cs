/*
 * Edits a decimal setting that is stored as a fraction but shown as a percent. On init it loads
 * the value by Name from MsPropertyService, and with AutoSave on it saves each edit before raising
 * ValueChanged. Both store calls wait 500 ms first with _loading set, and the flag is cleared in
 * finally either way.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using PrilaTo.Core.Razor.Services;

namespace PrilaTo.Core.Razor.Settings;

public partial class SettingsPercent
{
    #region [=====CONSTRUCTORS / FIELDs / PROPERTIEs / SETTINGS / PARAMETERS =====]

    [Inject]
    private MsPropertyService MsPropertyService { get; set; } = null!;

    [Parameter]
    public decimal Value { get; set; }

    [Parameter]
    public EventCallback<decimal> ValueChanged { get; set; }

    [Parameter]
    public bool Disabled { get; set; }

    [Parameter]
    public string Name { get; set; } = string.Empty;

    [Parameter, EditorRequired]
    public string Caption { get; set; } = string.Empty;

    [Parameter]
    public bool AutoSave { get; set; } = true;

    private bool _loading;

    /// <summary>
    /// Converts between the stored fraction and the percent shown: a Value of 0.25 displays as 25,
    /// and entering 12.5 sets Value to 0.125.
    /// </summary>
    private decimal DisplayValue
    {
        get => this.Value * 100m;
        set => this.Value = value / 100m;
    }

    #endregion

    protected override async Task OnInitializedAsync()
    {
        // A Name that is empty or only whitespace skips loading, keeping the parent's Value.
        if(string.IsNullOrWhiteSpace(this.Name))
        {
            return;
        }

        try
        {
            this._loading = true;
            this.StateHasChanged();
            await Task.Delay(500);

            var value = await this.MsPropertyService.GetDecimalAsync(this.Name);

            if (value != null)
            {
                this.Value = value.Value;
                await this.ValueChanged.InvokeAsync(this.Value);
            }
        }
        finally
        {
            this._loading = false;
            this.StateHasChanged();
        }
    }

    private async Task NumberChanged(decimal newDisplayValue)
    {
        // Sets Value before saving; a failed save puts the earlier value back, as the parent and
        // the store still hold it.
        var previousValue = this.Value;
        this.DisplayValue = newDisplayValue;

        try
        {
            // Without AutoSave or a Name, the converted value goes straight to the parent and
            // nothing is stored.
            if (this.AutoSave && !string.IsNullOrWhiteSpace(this.Name))
            {
                this._loading = true;
                this.StateHasChanged();
                await Task.Delay(500);

                var allOk = await this.MsPropertyService.SetDecimalAsync(this.Name, this.Value);

                if(!allOk)
                {
                    this.Value = previousValue;
                    return;
                }
            }

            // The parent gets the fraction, not the typed percent.
            await this.ValueChanged.InvokeAsync(this.Value); // vypočítaný Percent
        }
        finally
        {
            this._loading = false;
            this.StateHasChanged();
        }
    }
}
