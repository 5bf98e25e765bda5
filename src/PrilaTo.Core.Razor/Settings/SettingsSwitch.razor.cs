/*
 * Binds a toggle switch to a stored boolean setting named by Name. On first initialization it
 * loads the stored value, if any, and pushes it to the parent through ValueChanged. When the
 * switch is flipped with AutoSave on, the new state is saved first and adopted only if the save
 * succeeds. Both paths show a loading state that stays for at least half a second before clearing,
 * even if a call throws.
 */
using Microsoft.AspNetCore.Components;
using PrilaTo.Core.Razor.Services;

namespace PrilaTo.Core.Razor.Settings;

public partial class SettingsSwitch
{
    [Parameter]
    public string Name { get; set; } = string.Empty;

    [Parameter]
    [EditorRequired]
    public string Caption { get; set; } = string.Empty;

    [Parameter]
    public string OffLabel { get; set; } = string.Empty;

    [Parameter]
    public string OnLabel { get; set; } = string.Empty;

    [Parameter]
    public bool Value { get; set; }

    /// <summary>
    /// When false, or when Name is empty, flipping the switch only updates Value and notifies the
    /// parent, without storing anything.
    /// </summary>
    [Parameter]
    public bool AutoSave { get; set; } = true;

    [Parameter]
    public EventCallback<bool> ValueChanged { get; set; }

    [Parameter]
    public bool Disabled { get; set; }

    [Inject] private MsPropertyService MsPropertyService { get; set; } = default!;
    private bool _loading;

    protected override async Task OnInitializedAsync()
    {
        // Without a Name there is nothing to load, so the Value from the parent stands and no
        // loading state is shown.
        if (string.IsNullOrEmpty(Name))
            return;

        try
        {
            _loading = true;
            StateHasChanged();

            var value = await MsPropertyService.GetBoolAsync(Name);

            // A null result keeps the parent's Value and sends no callback.
            if(value != null)
            {
                Value = (bool)value;
                await ValueChanged.InvokeAsync(Value);
                _loading = false;
            }
        }
        finally
        {
            await Task.Delay(500);
            _loading = false;
            StateHasChanged();
        }
    }

    private async Task SwitchChanged(bool value)
    {
        try
        {
            _loading = true;
            StateHasChanged();

            if(AutoSave && !string.IsNullOrEmpty(Name))
            {
                // A failed save returns before Value changes, so the switch keeps its old state,
                // while the finally block still clears loading.
                if(!await MsPropertyService.SetBoolAsync(Name, value))
                    return;
            }

            Value = value;
            await ValueChanged.InvokeAsync(value);
        }
        finally
        {
            await Task.Delay(500);
            _loading = false;
            StateHasChanged();
        }
    }
}
