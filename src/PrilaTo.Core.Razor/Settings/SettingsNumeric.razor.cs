/*
 * Binds an integer setting to a stored property named by Name. On first load it replaces Value
 * with the stored number, if there is one, and reports it through ValueChanged. On edits it saves
 * first when AutoSave is set. The _loading flag is raised around each service call, with a
 * re-render before and after.
 */
using Microsoft.AspNetCore.Components;
using PrilaTo.Core.Razor.Services;

namespace PrilaTo.Core.Razor.Settings;

public partial class SettingsNumeric
{
    [Inject] private MsPropertyService MsPropertyService { get; set; } = default!;
    private bool _loading = false;

    [Parameter] public string Name { get; set; } = string.Empty;
    [Parameter] [EditorRequired] public string Caption { get; set; } = string.Empty;

    [Parameter] public int Value { get; set; }
    [Parameter] public EventCallback<int> ValueChanged { get; set; }
    [Parameter] public int Min { get; set; } = 0;
    [Parameter] public int Max { get; set; } = int.MaxValue;
    [Parameter] public bool Disabled { get; set; } = false;
    [Parameter] public bool AutoSave { get; set; } = true;

    protected override async Task OnInitializedAsync()
    {
        // Without a Name there is no key to read, so the parent's Value stays as given.
        if (string.IsNullOrEmpty(Name))
        {
            return;
        }
        try
        {
            _loading = true;
            StateHasChanged();
            var storedValue = await MsPropertyService.GetIntAsync(Name);
            // When nothing is stored, the parent's Value is kept; otherwise the stored number
            // replaces it and is reported back for two-way binding.
            if (storedValue.HasValue)
            {
                Value = storedValue.Value;
                await ValueChanged.InvokeAsync(Value);
                _loading = false;
            }
        }
        finally
        {
            // Runs even if the read throws, so the loading state never sticks.
            _loading = false;
            StateHasChanged();
        }
    }

    private async Task NumberChanged(int value)
    {
        try
        {
            // With AutoSave off or no Name, the new number is accepted without storing it.
            if (AutoSave && !string.IsNullOrEmpty(Name))
            {
                _loading = true;
                StateHasChanged();
                var saved = await MsPropertyService.SetIntAsync(Name, value);
                // A failed save returns before Value changes, so the shown number stays at the
                // previous one.
                if (!saved)
                {
                    return;
                }
            }
            Value = value;
            await ValueChanged.InvokeAsync(value);
        }
        finally
        {
            _loading = false;
            StateHasChanged();
        }
    }
}
