using Microsoft.AspNetCore.Components;
using PrilaTo.Core.Razor.Services;
using MudBlazor;

namespace PrilaTo.Core.Razor.Settings
{
    public partial class SettingsSelectField<T>
    {
        [Inject] private MsPropertyService MsPropertyService { get; set; } = null!;

        private bool _loading;

        /// <summary>
        /// Gets or sets the collection of items available for selection by the user.
        /// </summary>
        [Parameter] [EditorRequired] public Dictionary<T, string> Items { get; set; } = [];

        [Parameter] public EventCallback<T?>? ValueChanged { get; set; } = null!;

        /// <summary>
        /// Gets or sets the item that is currently selected in the collection.
        /// </summary>
        [Parameter] public T? Value { get; set; }

        /// <summary>
        /// Gets or sets the text label associated with the control.
        /// </summary>
        [Parameter] public string? Label { get; set; }

        /// <summary>
        /// Gets or sets the name of the setting property.
        /// </summary>
        [Parameter] public string? Name { get; set; }
        
        /// <summary>
        /// Gets or sets a value indicating whether the changes made to the control are automatically saved.
        /// </summary>
        /// <remarks>When AutoSave is true, modifications to the control's properties are immediately
        /// persisted without requiring explicit user action. This behavior may be useful for
        /// forms or UI components where immediate persistence is desired. If AutoSave is false,
        /// changes must be committed manually.</remarks>
        [Parameter] public bool AutoSave { get; set; } = true;

        /// <summary>
        /// Gets or sets the size variant to render for the field.
        /// </summary>
        [Parameter] public Margin Margin { get; set; } = Margin.Dense;

        /// <summary>
        /// Gets or sets the display variant used to render field borders and background.
        /// </summary>
        [Parameter] public Variant Variant { get; set; } = Variant.Outlined;

        /// <summary>
        /// Gets or sets a value indicating whether the control is disabled and cannot be interacted with.
        /// </summary>
        [Parameter] public bool Disabled { get; set; } = false;

        protected override async Task OnInitializedAsync()
        {
            // Without a Name there is nothing to load, so Value stays as the parent passed it.
            if (string.IsNullOrEmpty(Name))
            {
                return;
            }

            try
            {
                _loading = true;
                StateHasChanged();

                var result = await MsPropertyService.GetStringAsync(Name);
                if (result != null)
                {
                    // Stored settings hold the display text, not the key, so the key is found by
                    // its caption. When captions repeat, the first match wins.
                    var entry = Items.FirstOrDefault(x => x.Value == result);
                    // A default entry has a null Value when nothing matches, so an unknown stored
                    // text leaves the selection unchanged.
                    if (entry.Value != null)
                    {
                        Value = entry.Key;

                        if (ValueChanged != null) await ValueChanged.Value.InvokeAsync(Value);
                    }
                }
            }
            finally
            {
                _loading = false;
                StateHasChanged();
            }
        }

        private async Task OnValueChanged(T value)
        {
            try
            {
                _loading = true;
                StateHasChanged();

                // The caption of the chosen key is what gets stored; an unknown key yields a
                // default entry and therefore a null caption.
                var item = Items.FirstOrDefault(x => x.Key != null && x.Key.Equals(value));
                if (AutoSave && !string.IsNullOrEmpty(Name))
                {
                    if (!await MsPropertyService.SetStringAsync(Name, item.Value))
                    {
                        return;
                    }
                }

                // The parent is notified before Value is updated, and neither happens when the
                // save fails.
                if (ValueChanged != null)
                    await ValueChanged.Value.InvokeAsync(value);
                Value = value;
            }
            finally
            {
                _loading = false;
                StateHasChanged();
            }
        }
    }
}
