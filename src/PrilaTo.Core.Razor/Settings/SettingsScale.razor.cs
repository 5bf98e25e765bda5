/*
 * Shows a slider for a decimal setting named by Name and writes it back only when applied. Each
 * parameter update loads the stored value, per user when the component is enabled and UserSetting
 * is true and globally otherwise. That value becomes the baseline Value and the one Reset returns
 * to. ApplyScale saves to the user or the global store, chosen by UserSetting alone. Only after a
 * save reports success does it notify the parent and move the baseline.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;
using PrilaTo.Core.Razor.Services;

namespace PrilaTo.Core.Razor.Settings;

public partial class SettingsScale
{
    [Parameter]
    [EditorRequired]
    public string Name { get; set; } = string.Empty;

    [Parameter]
    [EditorRequired]
    public string Caption { get; set; } = string.Empty;

    [Parameter]
    public decimal Value { get; set; } = 1M;

    [Parameter]
    public EventCallback<decimal> ValueChanged { get; set; }

    [Parameter]
    public bool UserSetting { get; set; }

    [Parameter]
    public bool Disabled { get; set; }

    [Inject] private MsPropertyService MsPropertyService { get; set; } = default!;
    /// <summary>
    /// The value Reset restores. It changes only on load or after a successful save.
    /// </summary>
    private decimal _initialValue = 1M;
    private string[] tickmarkLabels = ["S", "M", "L", "XL"];
    private bool _loading = true;

    protected override async Task OnParametersSetAsync()
    {
        decimal? value;
        // A disabled user setting reads the global value instead of the user's own.
        if(!Disabled && UserSetting)
        {
            value = await MsPropertyService.GetUserDecimalAsync(Name);
        }
        else
        {
            value = await MsPropertyService.GetDecimalAsync(Name);
        }

        // A null result keeps the current Value, which then is the baseline the slider shows.
        if(value != null)
        {
            Value = (decimal)value;
        }

        // This runs on every parameter update, so a parent re-render reloads Value and replaces
        // the baseline, dropping unapplied slider moves.
        _initialValue = Value;
        _loading = false;

        StateHasChanged();
    }

    private void Reset()
    {
        Value = _initialValue;
    }

    private async Task ApplyScale()
    {
        if (UserSetting)
        {
            // On a failed save neither the parent nor the baseline changes, so Reset still returns
            // to the last saved value.
            if(await MsPropertyService.SetUserDecimalAsync(Name, Value))
            {
                await ValueChanged.InvokeAsync(Value);
                _initialValue = Value;
            }
        }
        else
        {
            if(await MsPropertyService.SetDecimalAsync(Name, Value))
            {
                await ValueChanged.InvokeAsync(Value);
                _initialValue = Value;
            }
        }
    }
}
