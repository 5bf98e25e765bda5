namespace PrilaTo.Core.Razor.Services
{
    /// <summary>
    /// Implements the <see cref="INativeAlertService"/> interface to provide functionality for displaying native alerts through the MAUI application's main page.
    /// </summary>
    public class NativeAlertService : INativeAlertService
    {
        /// <summary>
        /// Shows a native alert with the given title, message and cancel button text, if a MAUI main page is available.
        /// </summary>
        public async Task ShowAlertAsync(string title, string message, string cancel)
        {
            // Looks up the MAUI Application by reflection at runtime, so this assembly has no
            // compile-time MAUI dependency. Outside MAUI the type is null and no alert is shown.
            try
            {
                // Reflection zum Zugriff auf MAUI Application
                var applicationType = Type.GetType("Microsoft.Maui.Controls.Application, Microsoft.Maui.Controls");
                var current = applicationType?.GetProperty("Current")?.GetValue(null);
                var mainPage = applicationType?.GetProperty("MainPage")?.GetValue(current);

                // Reflection für DisplayAlert
                var displayAlertMethod = mainPage?.GetType().GetMethod("DisplayAlert",
                    [typeof(string), typeof(string), typeof(string)]);

                // If there is no main page, or no matching DisplayAlert(string,string,string),
                // nothing is shown and no error is raised.
                if (displayAlertMethod != null)
                {
                    var task = (Task)displayAlertMethod.Invoke(mainPage, [title, message, cancel]);
                    await task;
                }
            }
            catch (Exception ex)
            {
                // Errors only reach the console and are never rethrown to the caller.
                Console.WriteLine(@$"Error showing alert: {ex.Message}");
            }
        }
    }
}
