using PrilaTo.Core.Razor.Services;

namespace CoreRazor.Services;

/// <summary>
/// Stands in for a device's vibrator: a browser has none, so each vibration is written to the
/// console with its length.
/// </summary>
public class ConsoleVibratorService : IVibratorService
{
    public int ClickDuration => 20;
    public TimeSpan ClickVibrationLength => TimeSpan.FromMilliseconds(ClickDuration);
    public int SelectDuration => 40;
    public TimeSpan SelectVibrationLength => TimeSpan.FromMilliseconds(SelectDuration);

    public void Click() => Console.WriteLine($"Vibrate {ClickDuration} ms (click)");

    public void Select() => Console.WriteLine($"Vibrate {SelectDuration} ms (select)");
}
