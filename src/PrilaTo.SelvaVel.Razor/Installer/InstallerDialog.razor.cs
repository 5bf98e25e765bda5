/*
 * Code-behind for a MudBlazor dialog showing one module list item, which closes either with an Ok
 * result or as cancelled.
 */
using Microsoft.AspNetCore.Components;
using PrilaTo.Shared.MinesServerCloud.Dtos;
using MudBlazor;


namespace PrilaTo.SelvaVel.Razor.Installer
{
    public partial class InstallerDialog : ComponentBase
    {
        /// <summary>
        /// Supplied by the hosting dialog through cascading; Close and Cancel both need it to be
        /// set.
        /// </summary>
        [CascadingParameter] private IMudDialogInstance MudDialog { get; set; } = null!;


        [Parameter]
        public ModuleListItemDto ModuleListItem { get; set; } = null!;


        void Close()
        {
            MudDialog.Close(DialogResult.Ok(true));
        }

        void Cancel()
        {
            MudDialog.Close(DialogResult.Cancel());
        }
    }
}
