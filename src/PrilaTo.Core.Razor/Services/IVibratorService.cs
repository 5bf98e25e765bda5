/*
 * Declares click and select vibration feedback, each with an int duration and a TimeSpan length.
 */
namespace PrilaTo.Core.Razor.Services;

public interface IVibratorService
{
    int ClickDuration { get; }
    TimeSpan ClickVibrationLength { get; }
    int SelectDuration { get; }
    TimeSpan SelectVibrationLength { get; }

    void Click();
    void Select();
}
