#if MAUI
using System.Reflection;
using System.Threading.Tasks;

namespace PrilaTo.Core.Maui.Services;

public class NativeAlertService
{
    public async Task ShowAlertAsync(string title, string message, string cancel)
    {
        try
        {
            var mauiApplicationType = Type.GetType("Microsoft.Maui.Controls.Application, Microsoft.Maui.Controls");
            var currentApp = mauiApplicationType?.GetProperty("Current")?.GetValue(null);
            var mainPage = mauiApplicationType?.GetProperty("MainPage")?.GetValue(currentApp);

            if (mainPage is null)
                return;

            var displayAlertMethod = mainPage.GetType().GetMethod("DisplayAlert", [typeof(string), typeof(string), typeof(string)]);
            if (displayAlertMethod != null)
                await (Task)displayAlertMethod.Invoke(mainPage, [title, message, cancel])!;
        }
        catch (Exception ex)
        {
            Console.WriteLine($"Error showing alert: {ex.Message}");
        }
    }
}
#endif
