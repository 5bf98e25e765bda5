/*
 * ModuleTableViewModel carries one table row: a module's Guid, caption, short description and
 * ModuleState. ModuleTableStatusButton takes that row as a parameter and, when clicked, toggles
 * its MudMenu open or closed.
 */
using Microsoft.AspNetCore.Components;
using PrilaTo.SelvaVel.Razor.Enums;
using MudBlazor;
using System;
using System.Threading.Tasks;

namespace PrilaTo.SelvaVel.Razor.Components.ModuleTable
{
    public class ModuleTableViewModel
    {
        public Guid GuidModule { get; set; }
        public string Caption { get; set; } = string.Empty;
        public string ShortDescription { get; set; } = string.Empty;
        public ModuleState ModuleState { get; set; }
    }

    public partial class ModuleTableStatusButton
    {
        [Parameter]
        public ModuleTableViewModel ModuleVM { get; set; } = default!;

        private MudMenu _mudMenu = default!;

        private async Task ButtonClicked()
        {
            await _mudMenu.ToggleMenuAsync(new EventArgs());
        }


    }
}
