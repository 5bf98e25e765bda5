/*
 * Renders a heading and a "Plattform installieren" button inside the wizard step that contains it.
 * Clicking the button opens the installer dialog with no module item selected. If that dialog
 * closes without being cancelled, the component marks the enclosing wizard step as successful. The
 * component depends on that step being cascaded to it.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using PrilaTo.Core.Razor.Wizard.Components;
using PrilaTo.Core.Razor.Wizard.Enums;
using System.Security.Cryptography;
using PrilaTo.Shared.MinesServerCloud.Dtos;
using PrilaTo.Core.Razor.Services;
using PrilaTo.SelvaVel.Razor.Installer;
using PrilaTo.SelvaVel.Razor.Services;

namespace PrilaTo.SelvaVel.Razor.Pages.Home.Components;

/// <summary>
/// Component for displaying the modules content.
/// </summary>
public class ModuleContent : ComponentBase
{
    private bool _isSaving;

    /// <summary>
    /// Supplied by the enclosing wizard step. It must be present, because InstallPlattform writes
    /// its TestState after a successful install.
    /// </summary>
    [CascadingParameter]
    public WizardStep ParentWizardStep { get; set; }

    [Inject]
    private ModuleInformationService ModuleInformationService { get; set; }

    [Inject]
    private ModuleManifestService ModuleManifestService { get; set; }

    [Inject]
    private IDialogService DialogService { get; set; }

    [Inject]
    private InstallService InstallService { get; set; }

    [Inject]
    private PropertiesService PropertiesService { get; set; }

    [Inject]
    private NavigationService NavigationService { get; set; }

    [Inject]
    private MsSnackbarService SnackbarService { get; set; }

    [Inject]
    private CloudModuleService CloudModuleService { get; set; }

    [Inject]
    private CloudCustomerService CloudCustomerService { get; set; }

    /*
     * Rendering
     */

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The sequence numbers 0 to 24 are fixed literals, unique across all nested fragments. The
        // renderer diffs by them, so new frames need fresh numbers rather than renumbering
        // existing ones.
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "modules-content fade-in-and-scale");
        builder.AddAttribute(2, "style", "width: 1000px;");

        builder.OpenComponent<MudGrid>(3);
        builder.AddComponentParameter(4, nameof(MudGrid.Spacing), 16);
        builder.AddComponentParameter(5, nameof(MudGrid.Justify), Justify.Center);
        // Each nesting level (grid, item, stack, text) builds into its own builder passed to its
        // ChildContent fragment.
        builder.AddComponentParameter(6, nameof(MudGrid.ChildContent), (RenderFragment)(gridBuilder =>
        {
            gridBuilder.OpenComponent<MudItem>(7);
            // The item spans all 12 columns on extra-small screens and 8 of 12 from medium up; the
            // grid's Justify.Center centres the narrower item.
            gridBuilder.AddComponentParameter(8, nameof(MudItem.xs), 12);
            gridBuilder.AddComponentParameter(9, nameof(MudItem.md), 8);
            gridBuilder.AddComponentParameter(10, nameof(MudItem.ChildContent), (RenderFragment)(itemBuilder =>
            {
                itemBuilder.OpenComponent<MudStack>(11);
                itemBuilder.AddComponentParameter(12, nameof(MudStack.Spacing), 8);
                itemBuilder.AddComponentParameter(13, nameof(MudStack.AlignItems), (AlignItems?)AlignItems.Center);
                itemBuilder.AddComponentParameter(14, nameof(MudStack.ChildContent), (RenderFragment)(stackBuilder =>
                {
                    stackBuilder.OpenComponent<MudText>(15);
                    stackBuilder.AddComponentParameter(16, nameof(MudText.Typo), Typo.h6);
                    stackBuilder.AddComponentParameter(17, nameof(MudText.ChildContent), (RenderFragment)(textBuilder =>
                    {
                        // Inserted as raw markup, so the surrounding line breaks and spaces are
                        // emitted as-is and collapsed by the browser.
                        textBuilder.AddMarkupContent(18, "\r\n                    MinesModules\r\n                ");
                    }));
                    stackBuilder.CloseComponent();
                    stackBuilder.OpenComponent<MudButton>(19);
                    stackBuilder.AddComponentParameter(20, nameof(MudButton.Variant), Variant.Filled);
                    stackBuilder.AddComponentParameter(21, nameof(MudButton.Color), Color.Primary);
                    // Passing this as the receiver makes the component re-render when the returned
                    // task finishes; the mouse event arguments are not used by the handler.
                    stackBuilder.AddComponentParameter(22, nameof(MudButton.OnClick), EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, InstallPlattform));
                    stackBuilder.AddComponentParameter(23, nameof(MudButton.ChildContent), (RenderFragment)(textBuilder => textBuilder.AddContent(24, "Plattform installieren")));
                    stackBuilder.CloseComponent();
                }));
                itemBuilder.CloseComponent();
            }));
            gridBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        // Closes the outer div, balancing the OpenElement at the top; every Open call in this
        // method has a matching Close.
        builder.CloseElement();
    }

    /*
     * Lifecycle
     */

    protected override async Task OnInitializedAsync()
    {
    }

    /// <summary>
    /// Shows the installer modally and awaits its result, updating the parent step only on a
    /// non-cancelled close.
    /// </summary>
    private async Task InstallPlattform()
    {
        var parameters = new DialogParameters<InstallerDialog>();
        // Explicitly set to null, so the dialog receives no specific module item.
        parameters.Add(x => x.ModuleListItem, (ModuleListItemDto)null);

        // Backdrop clicks are disabled, so the dialog can only be dismissed by its close button or
        // Escape, both of which yield a cancelled result.
        var options = new DialogOptions
        {
            CloseButton = true,
            BackdropClick = false,
            CloseOnEscapeKey = true,
            MaxWidth = MaxWidth.Medium
        };
        // The step passes once the Installer closes from its success view.
        var dialog = await DialogService.ShowAsync<InstallerDialog>("MinesModules Plattform installieren", parameters, options);
        // The property pattern also fails on a null result, so only a non-null, non-cancelled
        // result counts.
        if (await dialog.Result is { Canceled: false })
        {
            // Only success is written. A cancelled run leaves the step's existing state unchanged,
            // so the user can retry.
            ParentWizardStep.TestState = TestState.Successful;
        }
    }
}
