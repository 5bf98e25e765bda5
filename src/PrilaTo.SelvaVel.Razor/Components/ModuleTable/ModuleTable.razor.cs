/*
 * Code-behind for a MudBlazor table of modules that filters rows, shows licence details and runs
 * activate, update and uninstall actions. Every licence helper separately decrypts the module's
 * licence string and deserializes it as JSON into LicenceInformation, so each rendered cell
 * repeats that work. Activate and update open an InstallerDialog; a non-cancelled result marks the
 * module Installed, shows a success snackbar, invokes the matching parent callback and re-renders.
 * Uninstall confirms through _messageBox, calls InstallService and marks the module Available.
 * Exceptions thrown inside an action are caught and shown as an error snackbar with the exception
 * message.
 */
using System.Text.Json;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;

using PrilaTo.Core.Razor.Animations;
using PrilaTo.Core.Razor.Services;
using PrilaTo.SelvaVel.Razor.Enums;
using PrilaTo.SelvaVel.Razor.Installer;
using PrilaTo.SelvaVel.Razor.Models;
using PrilaTo.SelvaVel.Razor.Services;
using PrilaTo.Shared.MinesServerCloud.Dtos;
using PrilaTo.Shared.MinesServerCloud.Enums;

using MudBlazor;

namespace PrilaTo.SelvaVel.Razor.Components.ModuleTable
{
    public partial class ModuleTable
    {
        #region Parameters
        /// <summary>
        /// Rows shown in the table; the action methods change the State of these same item objects,
        /// so the parent's list sees the change as well.
        /// </summary>
        [Parameter] public List<ModuleListItemDto> Modules { get; set; }
        [Parameter] public string ModuleNamePlural { get; set; } = "Modules";
        /// <summary>
        /// Checked by TableFilter; All disables state filtering, and any other value is mapped
        /// through ToModuleListState.
        /// </summary>
        [Parameter] public ModuleFilter SelectedModuleFilter { get; set; }
        [Parameter] public EventCallback<ModuleListItemDto> OnActivate { get; set; }
        [Parameter] public EventCallback<ModuleListItemDto> OnUpdate { get; set; }
        [Parameter] public EventCallback<ModuleListItemDto> OnUninstall { get; set; }
        #endregion

        [Inject] private PropertiesService PropertiesService { get; set; }
        [Inject] private MsSnackbarService SnackbarService { get; set; }
        [Inject] private CryptoService CryptoService { get; set; }
        [Inject] private IDialogService DialogService { get; set; }
        [Inject] private InstallService InstallService { get; set; }
        [Inject] private ThemeService ThemeService { get; set; }

        /// <summary>
        /// The palette's Primary and Secondary values are read once here, so a later theme change
        /// does not recolour the icon until the component is initialized again.
        /// </summary>
        private AnimatedIconConfig _config;

        /// <summary>
        /// Used by UninstallModule for confirmation, so it must be assigned before that method
        /// runs.
        /// </summary>
        private MudMessageBox _messageBox;

        protected override void OnInitialized()
        {
            _config = new AnimatedIconConfig
            {
                Source = "wired-outline-194-refresh",
                PrimaryColor = ThemeService.CurrentPalette.Primary.Value,
                SecondaryColor = ThemeService.CurrentPalette.Secondary.Value,
                Trigger = AnimationTrigger.Loop
            };

            base.OnInitialized();
        }

        /// <summary>
        /// The success steps run only when the dialog returns a non-null, non-cancelled result, so
        /// closing the dialog changes nothing.
        /// </summary>
        private async Task Activate(ModuleListItemDto moduleListItem)
        {
            try
            {
                DialogParameters<InstallerDialog> parameters = new DialogParameters<InstallerDialog>();
                parameters.Add(x => x.ModuleListItem, moduleListItem);

                DialogOptions options = new DialogOptions
                {
                    CloseButton = true,
                    BackdropClick = false,
                    CloseOnEscapeKey = true,
                    MaxWidth = MaxWidth.Medium
                };

                IDialogReference dialog = await DialogService.ShowAsync<InstallerDialog>($"Modul {moduleListItem.Caption} aktivieren", parameters, options);
                DialogResult result = await dialog.Result;
                if (result != null && !result.Canceled)
                {
                    // Sets the state on the passed object before OnActivate is invoked, so the
                    // parent receives the module already marked Installed.
                    moduleListItem.State = ModuleListState.Installed;

                    SnackbarService.AddSuccess($"Modul {moduleListItem.Caption} wurde erfolgreich aktiviert");
                    await OnActivate.InvokeAsync(moduleListItem);

                    StateHasChanged();
                }
            }
            catch (Exception ex)
            {
                SnackbarService.AddError($"Fehler beim Aktivieren des Moduls {moduleListItem.Caption}", ex.Message);
            }
        }

        public string SearchString { get; set; } = string.Empty;

        public ModuleListItemDto? SelectedModule { get; set; }

        private void SelectedModuleChanged(ModuleListItemDto value)
        {
            SelectedModule = value;
        }

        /// <summary>
        /// Both branches require a case-insensitive caption match. With an empty SearchString,
        /// Contains is true for every caption, so under All every row passes. Under another filter,
        /// a row must also have the mapped state.
        /// </summary>
        private bool TableFilter(ModuleListItemDto module)
        {
            if (SelectedModuleFilter == ModuleFilter.All)
            {
                return module.Caption.Contains(SearchString, StringComparison.OrdinalIgnoreCase);
            }

            if (module.Caption.Contains(SearchString, StringComparison.OrdinalIgnoreCase))
            {
                return module.State == SelectedModuleFilter.ToModuleListState();
            }

            return false;
        }

        /// <summary>
        /// Returns "-" when the decrypted text is empty or deserializes to null. A seat count of -1
        /// shows as "unbegrenzt", and any other count is shown as a number, for example 5 as "5".
        /// </summary>
        private string GetSeats(ModuleListItemDto module)
        {
            string licenceInformation = CryptoService.Decrypt(module.ModuleInformation.LicenceInformation, false);
            if (string.IsNullOrEmpty(licenceInformation))
            {
                return "-";
            }

            LicenceInformation? info = JsonSerializer.Deserialize<LicenceInformation>(licenceInformation);
            if (info == null)
            {
                return "-";
            }

            if (info.Seats == -1)
            {
                return "unbegrenzt";
            }

            return info.Seats.ToString();
        }

        private string GetExpirationDate(ModuleListItemDto module)
        {
            string licenceInformation = CryptoService.Decrypt(module.ModuleInformation.LicenceInformation, false);
            if (string.IsNullOrEmpty(licenceInformation))
            {
                return "-";
            }

            LicenceInformation? info = JsonSerializer.Deserialize<LicenceInformation>(licenceInformation);
            if (info == null)
            {
                return "-";
            }

            // Both a missing date and DateTime.MinValue count as having no expiry. A real date is
            // formatted day first, for example "31.12.2030".
            if (info.ExpirationDate == null || info.ExpirationDate == DateTime.MinValue)
            {
                return "unbegrenzt";
            }

            return info.ExpirationDate.Value.ToString("dd.MM.yyyy");
        }

        /// <summary>
        /// Unreadable licence data and a seat count of exactly 0 give Error. Any other count,
        /// including -1, gives Success.
        /// </summary>
        private Color GetSeatColor(ModuleListItemDto module)
        {
            string licenceInformation = CryptoService.Decrypt(module.ModuleInformation.LicenceInformation, false);
            if (string.IsNullOrEmpty(licenceInformation))
            {
                return Color.Error;
            }

            LicenceInformation? info = JsonSerializer.Deserialize<LicenceInformation>(licenceInformation);
            if (info == null)
            {
                return Color.Error;
            }

            if (info.Seats == 0)
            {
                return Color.Error;
            }

            return Color.Success;
        }

        private Color GetExpirationDateColor(ModuleListItemDto module)
        {
            string licenceInformation = CryptoService.Decrypt(module.ModuleInformation.LicenceInformation, false);
            if (string.IsNullOrEmpty(licenceInformation))
            {
                return Color.Error;
            }

            LicenceInformation? info = JsonSerializer.Deserialize<LicenceInformation>(licenceInformation);
            if (info == null)
            {
                return Color.Error;
            }

            // Only a date earlier than DateTime.Now gives Error. A missing date falls through to
            // Success.
            if (info.ExpirationDate.HasValue)
            {
                if (info.ExpirationDate.Value < DateTime.Now)
                {
                    return Color.Error;
                }
            }

            return Color.Success;
        }

        /// <summary>
        /// Valid only when the expiry is missing or later than now and the seat count is not 0. For
        /// example, seats -1 with no expiry gives true, while seats 3 with a past expiry gives
        /// false.
        /// </summary>
        private bool GetLicenceValid(ModuleListItemDto module)
        {
            string licenceInformation = CryptoService.Decrypt(module.ModuleInformation.LicenceInformation, false);
            if (string.IsNullOrEmpty(licenceInformation))
            {
                return false;
            }

            LicenceInformation? info = JsonSerializer.Deserialize<LicenceInformation>(licenceInformation);
            if (info == null)
            {
                return false;
            }

            if (info.ExpirationDate == null || info.ExpirationDate > DateTime.Now)
            {
                if (info.Seats != 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Uses the same dialog as Activate; only the title, messages and callback differ. A
        /// successful run also sets the state to Installed.
        /// </summary>
        private async Task UpdateModule(ModuleListItemDto module)
        {
            try
            {
                DialogParameters<InstallerDialog> parameters = new DialogParameters<InstallerDialog>();
                parameters.Add(x => x.ModuleListItem, module);

                DialogOptions options = new DialogOptions
                {
                    CloseButton = true,
                    BackdropClick = false,
                    CloseOnEscapeKey = true,
                    MaxWidth = MaxWidth.Medium
                };

                IDialogReference dialog = await DialogService.ShowAsync<InstallerDialog>($"Modul {module.Caption} updaten", parameters, options);
                DialogResult result = await dialog.Result;
                if (result != null && !result.Canceled)
                {
                    module.State = ModuleListState.Installed;

                    SnackbarService.AddSuccess($"Modul {module.Caption} wurde erfolgreich aktualisiert");
                    await OnUpdate.InvokeAsync(module);

                    StateHasChanged();
                }
            }
            catch (Exception ex)
            {
                SnackbarService.AddError($"Fehler beim Aktualisieren des Moduls {module.Caption}", ex.Message);
            }
        }

        private async Task UninstallModule(ModuleListItemDto module)
        {
            try
            {
                // The method returns only when the box yields null. Any non-null answer continues
                // to the uninstall call.
                bool? result = await _messageBox.ShowAsync();
                if (!result.HasValue)
                {
                    return;
                }

                // The state change, snackbar and OnUninstall callback happen only when this call
                // returns true. A false result leaves the row unchanged and shows no message.
                bool success = InstallService.UninstallModuleListItem(module);
                if (success)
                {
                    module.State = ModuleListState.Available;

                    SnackbarService.AddSuccess($"Modul {module.Caption} wurde erfolgreich deaktiviert");
                    await OnUninstall.InvokeAsync(module);

                    StateHasChanged();
                }

                // Runs after the uninstall attempt whether or not it reported success, as long as
                // no exception was thrown earlier.
                await PropertiesService.SetPropertiesAsync("PrilaTo.SelvaVel.ApiNeedsRestart", "1");
            }
            catch (Exception ex)
            {
                SnackbarService.AddError($"Fehler beim Deinstallieren des Moduls {module.Caption}", ex.Message);
            }
        }
    }
}
