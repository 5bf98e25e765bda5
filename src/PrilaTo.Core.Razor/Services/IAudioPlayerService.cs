namespace PrilaTo.Core.Razor.Services;

/// <summary>
/// Audio feedback contract implemented by the host platform.
/// </summary>
public interface IAudioPlayerService
{
    void Beep();

    // Plays audio for successful actions
    void Success();
}
