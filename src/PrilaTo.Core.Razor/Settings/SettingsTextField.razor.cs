using Microsoft.AspNetCore.Components;
using PrilaTo.Core.Razor.Services;
using MudBlazor;

namespace PrilaTo.Core.Razor.Settings
{
    public partial class SettingsTextField : ComponentBase
    {
        [Inject] private MsPropertyService MsPropertyService { get; set; } = null!;

        private bool _loading;

        /// <summary>
        /// Gets or sets the name of the setting property.
        /// </summary>
        [Parameter] public string Name { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the caption associated with this instance.
        /// </summary>
        [Parameter] [EditorRequired] public string Caption { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the text associated with this instance.
        /// </summary>
        [Parameter] public string Text { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the maximum number of lines of text displayed.
        /// </summary>
        [Parameter] public int MaxLines { get; set; } = 1;

        /// <summary>
        /// Gets or sets the number of lines of text displayed or expected.
        /// </summary>
        [Parameter] public int Lines { get; set; } = 1;

        /// <summary>
        /// Gets or sets a value indicating whether the changes made to the control are automatically saved.
        /// </summary>
        /// <remarks>When AutoSave is true, modifications to the control's properties are immediately
        /// persisted without requiring explicit user action. This behavior may be useful for
        /// forms or UI components where immediate persistence is desired. If AutoSave is false,
        /// changes must be committed manually.</remarks>
        [Parameter] public bool AutoSave { get; set; } = true;

        /// <summary>
        /// Gets or sets a value indicating whether the control is disabled and cannot be interacted with.
        /// </summary>
        [Parameter] public bool Disabled { get; set; } = false;

        /// <summary>
        /// Gets or sets the callback that is invoked when the text value changes.
        /// </summary>
        [Parameter] public EventCallback<string> TextChanged { get; set; }

        protected override async Task OnInitializedAsync()
        {
            // Without a Name the text comes only from the Text parameter.
            if (string.IsNullOrEmpty(Name))
            {
                return;
            }

            try
            {
                _loading = true;
                StateHasChanged();

                // A null result keeps the current Text and sends no TextChanged.
                var result = await MsPropertyService.GetStringAsync(Name);
                if (result != null)
                {
                    Text = result;
                    await TextChanged.InvokeAsync(Text);
                    _loading = false;
                }
            }
            finally
            {
                _loading = false;
                StateHasChanged();
            }
        }

        /// <summary>
        /// Bound to the inner text field's ValueChanged, so each change reported by the field
        /// triggers a save.
        /// </summary>
        private async Task ValueChanged(string value)
        {
            try
            {
                _loading = true;
                StateHasChanged();

                if (AutoSave && !string.IsNullOrEmpty(Name))
                {
                    if (!await MsPropertyService.SetStringAsync(Name, value))
                    {
                        // On a failed save Text keeps its old value and the parent is not told, so
                        // the field shows the stored text again after rerender.
                        return;
                    }
                }

                Text = value;
                await TextChanged.InvokeAsync(value);
            }
            finally
            {
                _loading = false;
                StateHasChanged();
            }
        }
    }
}
