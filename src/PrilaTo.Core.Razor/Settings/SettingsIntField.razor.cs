using PrilaTo.Core.Razor.Services;
using Microsoft.AspNetCore.Components;

namespace PrilaTo.Core.Razor.Settings
{
    public partial class SettingsIntField : ComponentBase
    {
        [Inject] private MsPropertyService MsPropertyService { get; set; } = null!;

        private bool _loading;

        /// <summary>
        /// Gets or sets a value indicating whether the control is disabled and cannot be interacted with.
        /// </summary>
        [Parameter] public bool Disabled { get; set; } = false;

        [Parameter] public EventCallback<int?>? ValueChanged { get; set; }

        /// <summary>
        /// Gets or sets the value associated with the specified key injected from MsPropertyService.
        /// </summary>
        [Parameter] public int? Value { get; set; }

        /// <summary>
        /// Gets or sets the name of the setting property.
        /// </summary>
        [Parameter] public string? Name { get; set; }

        /// <summary>
        /// Gets or sets the caption associated with this instance.
        /// </summary>
        [Parameter] [EditorRequired] public string Caption { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the numeric value associated with this instance.
        /// </summary>
        [Parameter] public int? Number { get; set; } = 0;

        /// <summary>
        /// Gets or sets the minimum allowed value for the property.
        /// </summary>
        [Parameter] public double Min { get; set; } = 0;

        /// <summary>
        /// Gets or sets the maximum allowed value for a property.
        /// </summary>
        [Parameter] public double Max { get; set; } = 100;

        /// <summary>
        /// Gets or sets the step size used when adjusting the value.
        /// </summary>
        [Parameter] public double Step { get; set; } = 1;

        /// <summary>
        /// Gets or sets a value indicating whether the changes made to the control are automatically saved.
        /// </summary>
        /// <remarks>When AutoSave is true, modifications to the control's properties are immediately
        /// persisted without requiring explicit user action. This behavior may be useful for
        /// forms or UI components where immediate persistence is desired. If AutoSave is false,
        /// changes must be committed manually.</remarks>
        [Parameter] public bool AutoSave { get; set; } = true;

        /// <summary>
        /// Without a Name the value comes from the parent, and ResetNumber runs only when none is
        /// given.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            if (string.IsNullOrEmpty(Name))
            {
                if (Value == null)
                {
                    await ResetNumber();
                }
                else
                {
                    Number = Value;
                }

                return;
            }

            try
            {
                _loading = true;
                StateHasChanged();

                // A null result means no stored setting, so Number and Value keep their parameter
                // values and the parent is not notified.
                var storedNumber = await MsPropertyService.GetIntAsync(Name);
                if (storedNumber != null)
                {
                    Number = storedNumber;
                    Value = storedNumber;

                    // ValueChanged is a nullable struct here, so null means no callback was bound
                    // at all.
                    if (ValueChanged != null)
                    {
                        await ValueChanged.Value.InvokeAsync(Value);
                    }
                }
            }
            finally
            {
                _loading = false;
                StateHasChanged();
            }
        }

        /// <summary>
        /// Steps Number down by Step while it is above Min and wraps to Max otherwise. With the
        /// defaults Min 0, Max 100, Step 1 and Number 0, Number becomes 100; with Number 5 it
        /// becomes 4.
        /// </summary>
        private async Task ResetNumber()
        {
            if (Number > Min)
            {
                // Step is a double, so the result is truncated to int: Number 5 with Step 1.5
                // gives 3.
                Number = (int?)(Number - Step);
            }
            else
            {
                Number = (int)Max;
            }

            if (AutoSave && !string.IsNullOrEmpty(Name))
            {
                // Number is never null here, because both branches above assign it a value.
                if (!await MsPropertyService.SetIntAsync(Name, (int)Number))
                {
                    // A failed save leaves Value unchanged and skips the callback, while Number
                    // keeps the new step.
                    return;
                }
            }

            Value = Number;

            if (ValueChanged !=null)
            {
                await ValueChanged.Value.InvokeAsync(Value);
            }
        }
    }
}
