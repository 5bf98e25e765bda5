using MudBlazor;

namespace PrilaTo.SelvaVel.Razor.Enums
{
    public static class ModuleStateExtensions
    {
        /// <summary>
        /// Gibt die standardisierte Farbe für den MudBlazor-Color-Wert zum Modulstatus zurück.
        ///
        /// EN: Returns a standardized MudBlazor color value for the module state.
        /// </summary>
        /// <param name="moduleState"></param>
        /// <returns>
        /// The corresponding MudBlazor color as a MudBlazor.Color instance.
        /// </returns>
        public static MudBlazor.Color ToMudColor(this ModuleState moduleState)
        {
            // States without a mapping get the neutral default colour.
            return moduleState switch
            {
                ModuleState.Activated => Color.Success,
                ModuleState.Deactivated => Color.Error,
                ModuleState.UpdateAvailable => Color.Warning,
                _ => Color.Default
            };
        }

        /// <summary>
        /// Konvertiert den Modulstatus in einen lesbaren String.
        ///
        /// EN: Converts the module state into a readable string.
        /// </summary>
        /// <param name="moduleState"></param>
        /// <returns>
        /// Readable string representing the module state.
        /// </returns>
        public static string ToReadableString(this ModuleState moduleState)
        {
            return moduleState switch
            {
                ModuleState.Activated => "Aktiviert",
                ModuleState.Deactivated => "Deaktiviert",
                ModuleState.UpdateAvailable => "Update verfügbar",
                _ => "Undefiniert"
            };
        }

        /// <summary>
        /// Gibt das standardisierte Icon für den Modulstatus zurück.
        ///
        /// EN: Returns a standardized icon for the module state.
        /// </summary>
        /// <param name="moduleState"></param>
        /// <returns>
        /// Icon identifier representing the module state.
        /// </returns>
        public static string ToIcon(this ModuleState moduleState)
        {
            // Unknown states return "Undefiniert", which is not an icon path, so callers showing
            // it get no matching icon.
            return moduleState switch
            {
                ModuleState.Activated      => "material-symbols-outlined/check",
                ModuleState.Deactivated    => "material-symbols-outlined/close",
                ModuleState.UpdateAvailable => "material-symbols-outlined/download_2",
                _ => "Undefiniert"
            };
        }
    }
}
