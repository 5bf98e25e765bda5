/*
 * Maps a ModuleFilter choice to a ModuleListState value and to a German display label built around
 * a plural module name that the caller supplies.
 */
using PrilaTo.Shared.MinesServerCloud.Enums;

namespace PrilaTo.SelvaVel.Razor.Enums
{
    public static class ModuleFilterExtensions
    {
        /// <summary>
        /// ModuleFilter.All has no arm here, so it falls to the default arm with every other
        /// unlisted value and gives null.
        /// </summary>
        public static ModuleListState? ToModuleListState(this ModuleFilter filter)
        {
            return filter switch
            {
                ModuleFilter.Active => ModuleListState.ActiveModule,
                ModuleFilter.Inactive => ModuleListState.InactiveModule,
                ModuleFilter.UpdateAvailable => ModuleListState.UpdateAvailable,
                _ => null
            };
        }

        /// <summary>
        /// Example: Active with "Module" gives "Aktive Module", and UpdateAvailable gives "Module
        /// mit verfügbaren Updates"; an unlisted value falls back to its enum name.
        /// </summary>
        public static string ToReadableString(this ModuleFilter filter, string ModuleNamePlural)
        {
            return filter switch
            {
                ModuleFilter.All => $"Alle {ModuleNamePlural}",
                ModuleFilter.Active => $"Aktive {ModuleNamePlural}",
                ModuleFilter.Inactive => $"Inaktive {ModuleNamePlural}",
                ModuleFilter.UpdateAvailable => $"{ModuleNamePlural} mit verfügbaren Updates",
                _ => filter.ToString()
            };
        }
    }
}
