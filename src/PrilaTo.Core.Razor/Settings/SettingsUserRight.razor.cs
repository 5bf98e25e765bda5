using Microsoft.AspNetCore.Components;
using PrilaTo.Core.Razor.UserRights;
using MudBlazor;

namespace PrilaTo.Core.Razor.Settings
{
    public partial class SettingsUserRight : ComponentBase
    {
        /// <summary>
        /// Gets or sets the named type associated with this instance.
        /// </summary>
        [Parameter][EditorRequired] public string Type { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the caption associated with this instance.
        /// </summary>
        [Parameter][EditorRequired] public string Caption { get; set; } = string.Empty;

        [Inject] private IDialogService DialogService { get; set; } = null!;

        /// <summary>
        /// Opens the assignment dialog for this right's Type. The result is not awaited, so this
        /// row does not react to how the dialog closes.
        /// </summary>
        private async Task ShowUserRightDialogAsync()
        {
            var parameters = new DialogParameters<UserRightDialog>
                {
                    { x => x.UserRightType, Type }
                };

            var options = new DialogOptions
            {
                CloseButton = false, 
                MaxWidth = MaxWidth.Small,
            };

            await DialogService.ShowAsync<UserRightDialog>("Benutzerrecht zuweisen", parameters, options);
        }
    }
}
