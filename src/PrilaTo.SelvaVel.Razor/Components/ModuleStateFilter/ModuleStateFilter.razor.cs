/*
 * Blazor code-behind that shows a module list and filter picker given by its parent and reports
 * user actions back through callbacks. The Parameter/Changed pair lets a parent bind
 * SelectedModuleFilter two-way.
 */
using Microsoft.AspNetCore.Components;
using PrilaTo.SelvaVel.Razor.Enums;
using PrilaTo.Shared.MinesServerCloud.Dtos;

namespace PrilaTo.SelvaVel.Razor.Components.ModuleStateFilter
{
    public partial class ModuleStateFilter : ComponentBase
    {
        [Parameter]
        public List<ModuleListItemDto> ModuleListItemDtos { get; set; } = new List<ModuleListItemDto>();
        [Parameter]
        public ModuleFilter SelectedModuleFilter { get; set; }

        [Parameter]
        public EventCallback<ModuleFilter> SelectedModuleFilterChanged { get; set; }


        [Parameter]
        public EventCallback OnRefreshClicked { get; set; }

        private void FilterChanged(ModuleFilter value)
        {
            // The local value is set before notifying, so this component shows the new filter even
            // if the parent does not pass it back.
            SelectedModuleFilter = value;
            SelectedModuleFilterChanged.InvokeAsync(value);
        }
        private void RefreshModules()
        {
            // Only forwards the click; the parent decides how modules are reloaded.
            OnRefreshClicked.InvokeAsync();
        }
    }
}
