using PrilaTo.Core.Razor.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;

namespace PrilaTo.Core.Razor.Settings
{
    public partial class SettingsCheckboxField : ComponentBase
    {
        /// <summary>
        /// Injected by the Blazor container before OnInitializedAsync runs, so it is never read
        /// while still null.
        /// </summary>
        [Inject] private MsPropertyService MsPropertyService { get; set; } = null!;

        private bool _loading;
        
        /// <summary>
        /// Gets or sets the text displayed for the checkbox label.
        /// </summary>
        [Parameter] [EditorRequired] public string Text { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the name of the setting property.
        /// </summary>
        [Parameter] public string? Name { get; set; }

        /// <summary>
        /// Gets or sets the supplementary information or description that provides additional context about the
        /// setting.
        /// </summary>
        [Parameter] public string? Info { get; set; }
        
        /// <summary>
        /// Gets or sets a value indicating whether the changes made to the control are automatically saved.
        /// </summary>
        /// <remarks>When AutoSave is true, modifications to the control's properties are immediately
        /// persisted without requiring explicit user action. This behavior may be useful for
        /// forms or UI components where immediate persistence is desired. If AutoSave is false,
        /// changes must be committed manually.</remarks>
        [Parameter] public bool AutoSave { get; set; } = true;

        /// <summary>
        /// Gets or sets a value indicating whether the checkbox is displayed as a switch.
        /// </summary>
        [Parameter] public bool IsSwitch { get; set; } = false;

        /// <summary>
        /// Gets or sets a value indicating whether the user interface is disabled and cannot be interacted with.
        /// </summary>
        [Parameter] public bool Disabled { get; set; } = false;

        [Parameter] public EventCallback<bool?> ValueChanged { get; set; }

        /// <summary>
        /// Loads the stored flag and only reports true; a stored false or a missing value leaves
        /// the bound value as the parent set it.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            try
            {
                // Set and rendered before the await so the markup can show a loading state during
                // the lookup.
                _loading = true;
                StateHasChanged();

                if (!string.IsNullOrEmpty(Name) && await MsPropertyService.GetBoolAsync(Name) == true)
                {
                    await ValueChanged.InvokeAsync(true);
                }
            }
            finally
            {
                // Cleared in finally so the control leaves its loading state even when the lookup
                // throws.
                _loading = false;
                StateHasChanged();
            }
        }

        private async Task OnChanged(bool? value)
        {
            try
            {
                _loading = true;
                StateHasChanged();

                // Without a Name or with AutoSave off nothing is persisted and the change goes
                // straight to the parent.
                if (AutoSave && !string.IsNullOrEmpty(Name))
                {
                    // A null value is stored as false, so an indeterminate checkbox saves as
                    // unchecked.
                    if (!await MsPropertyService.SetBoolAsync(Name, value ?? false))
                    {
                        // On a failed save the parent is never told, so the bound value keeps its
                        // previous state; finally still clears the loading flag.
                        return;
                    }
                }

                await ValueChanged.InvokeAsync(value);
            }
            finally
            {
                _loading = false;
                StateHasChanged();
            }
        }
    }
}
