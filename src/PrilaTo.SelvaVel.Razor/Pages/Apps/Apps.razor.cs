/*
 * Routable page at /apps that loads the module list from CloudModuleService and shows it under a
 * header. A ModuleStateFilter receives the full list, the current filter and a refresh callback. A
 * ModuleTable receives only App-type modules and the same filter. Modules is the shared state both
 * children render from: it is loaded once on initialization and again on each refresh.
 * SelectedModuleFilter lives in this page and is kept in sync with the filter component through
 * two-way binding.
 */
namespace PrilaTo.SelvaVel.Razor.Pages.Apps;

using Components.ModuleStateFilter;
using Components.ModuleTable;
using Enums;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using Services;
using Shared.MinesServerCloud.Dtos;
using Shared.MinesServerCloud.Enums;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

[Route("/apps")]
public class Apps : ComponentBase
{
    [Inject] private CloudModuleService ModuleService { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudContainer>(0);
        builder.AddComponentParameter(1, "MaxWidth", MaxWidth.Large);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(containerContent =>
        {
            containerContent.OpenComponent<MudGrid>(3);
            containerContent.AddComponentParameter(4, "Spacing", 8);
            containerContent.AddAttribute(5, "ChildContent", (RenderFragment)(gridContent =>
            {
                gridContent.OpenComponent<MudItem>(6);
                gridContent.AddComponentParameter(7, "xs", 12);
                gridContent.AddAttribute(8, "ChildContent", (RenderFragment)(headerContent =>
                {
                    headerContent.OpenElement(9, "div");
                    headerContent.OpenComponent<MudText>(10);
                    headerContent.AddComponentParameter(11, "Typo", Typo.h1);
                    headerContent.AddComponentParameter(12, "Class", "glow");
                    headerContent.AddAttribute(13, "ChildContent", (RenderFragment)(titleContent =>
                    {
                        titleContent.AddContent(14, "Apps");
                    }));
                    headerContent.CloseComponent();
                    headerContent.AddMarkupContent(15, "\r\n                ");
                    headerContent.OpenComponent<MudText>(16);
                    headerContent.AddComponentParameter(17, "Typo", Typo.body1);
                    headerContent.AddComponentParameter(18, "Class", "ch-limit-45");
                    headerContent.AddAttribute(19, "ChildContent", (RenderFragment)(descriptionContent =>
                    {
                        descriptionContent.AddMarkupContent(20, "Scanner- und Tablet-Anwendungen für die Veranstaltungstechnik auf Basis von Android.");
                    }));
                    headerContent.CloseComponent();
                    headerContent.CloseElement();
                }));
                gridContent.CloseComponent();
                gridContent.AddMarkupContent(21, "\r\n        ");

                gridContent.OpenComponent<MudItem>(22);
                gridContent.AddComponentParameter(23, "xs", 12);
                gridContent.AddAttribute(24, "ChildContent", (RenderFragment)(filterItemContent =>
                {
                    filterItemContent.OpenComponent<MudPaper>(25);
                    filterItemContent.AddComponentParameter(26, "Class", "py-4 px-8");
                    filterItemContent.AddAttribute(27, "ChildContent", (RenderFragment)(filterContent =>
                    {
                        filterContent.OpenComponent<ModuleStateFilter>(28);
                        // The callback is created with this page as receiver, so Blazor re-renders
                        // the page once RefreshModules returns. Because RefreshModules returns
                        // void at its first await, that re-render shows the cleared state. The
                        // StateHasChanged in GetModules is what later shows the loaded list.
                        filterContent.AddComponentParameter(29, "OnRefreshClicked", EventCallback.Factory.Create(this, RefreshModules));
                        // The filter never receives null. While Modules is null, whether before
                        // the first load completes or during a refresh, it gets a new empty list.
                        filterContent.AddComponentParameter(30, "ModuleListItemDtos", Modules ?? new List<ModuleListItemDto>());
                        filterContent.AddComponentParameter(31, "SelectedModuleFilter", SelectedModuleFilter);
                        filterContent.AddComponentParameter(32, "SelectedModuleFilterChanged",
                            EventCallback.Factory.Create<ModuleFilter>(this, value => SelectedModuleFilter = value));
                        filterContent.CloseComponent();
                    }));
                    filterItemContent.CloseComponent();
                }));
                gridContent.CloseComponent();
                gridContent.AddMarkupContent(33, "\r\n        ");

                gridContent.OpenComponent<MudItem>(34);
                gridContent.AddComponentParameter(35, "xs", 12);
                gridContent.AddAttribute(36, "ChildContent", (RenderFragment)(tableItemContent =>
                {
                    tableItemContent.OpenComponent<MudPaper>(37);
                    tableItemContent.AddComponentParameter(38, "Class", "pa-8");
                    tableItemContent.AddAttribute(39, "ChildContent", (RenderFragment)(tableContent =>
                    {
                        tableContent.OpenComponent<ModuleTable>(40);
                        // Unlike the filter, the table is passed null while Modules is null.
                        // Otherwise it gets a new list holding only ModuleType.App entries. For
                        // example, 5 modules of which 2 are apps give the filter all 5 and the
                        // table 2.
                        tableContent.AddComponentParameter(41, "Modules", Modules?.Where(m => m.ModuleType == ModuleType.App).ToList());
                        tableContent.AddComponentParameter(42, "ModuleNamePlural", "Apps");
                        tableContent.AddComponentParameter(43, "SelectedModuleFilter", SelectedModuleFilter);
                        tableContent.CloseComponent();
                    }));
                    tableItemContent.CloseComponent();
                }));
                gridContent.CloseComponent();
            }));
            containerContent.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// The first render happens before this await completes, with Modules still null. GetModules
    /// then stores the result and re-renders.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await GetModules();
    }

    /// <summary>
    /// Null means the list is not loaded yet or is being reloaded. GetModules always replaces it
    /// with a non-null list.
    /// </summary>
    private List<ModuleListItemDto> Modules { get; set; }
    public ModuleFilter SelectedModuleFilter { get; set; }

    /// <summary>
    /// Clearing Modules and calling StateHasChanged first puts the children in their not-loaded
    /// state while the reload runs. The filter gets an empty list and the table gets null.
    /// </summary>
    private async void RefreshModules()
    {
        Modules = null;
        StateHasChanged();
        await GetModules();
    }

    private async Task GetModules()
    {
        var modules = await ModuleService.RefreshModulesAsync();
        // A null result from the service becomes an empty list. After any load Modules is
        // therefore never null, and the table gets an empty list rather than null.
        Modules = modules ?? [];
        StateHasChanged();
    }
}
