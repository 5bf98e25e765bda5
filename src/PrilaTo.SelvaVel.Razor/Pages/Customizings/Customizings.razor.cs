/*
 * Routed page component that loads the module list from the cloud module service on initialization
 * and can clear and reload it on demand, re-rendering after each change.
 */
using Microsoft.AspNetCore.Components;
using PrilaTo.SelvaVel.Razor.Enums;
using PrilaTo.SelvaVel.Razor.Services;
using PrilaTo.Shared.MinesServerCloud.Dtos;

namespace PrilaTo.SelvaVel.Razor.Pages.Customizings;

[Route("/customizings")]
public partial class Customizings : ComponentBase
{
    #region Services

    [Inject]
    private CloudModuleService ModuleService { get; set; }

    #endregion

    #region Variables

    private List<ModuleListItemDto> Modules { get; set; }
    public ModuleFilter SelectedModuleFilter { get; set; }

    #endregion

    #region Page lifecycle

    protected override async Task OnInitializedAsync()
    {
        await GetModules();
    }

    #endregion

    #region Methods

    private async void RefreshModules()
    {
        // Clearing to null before re-rendering sets apart the loading state from an empty list.
        Modules = null;
        StateHasChanged();
        await GetModules();
    }

    private async Task GetModules()
    {
        // A null result becomes an empty list, so Modules is null only before a load finishes.
        Modules = await ModuleService.RefreshModulesAsync() ?? [];
        StateHasChanged();
    }

    #endregion
}
