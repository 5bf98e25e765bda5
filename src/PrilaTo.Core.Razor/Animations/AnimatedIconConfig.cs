/*
 * Holds the settings that AnimatedIcon reads. Most become lord-icon attributes at render. Speed,
 * Direction and Loop are sent through JS once the icon is ready. LoopDelay, in milliseconds,
 * spaces the replays after each completion.
 */
namespace PrilaTo.Core.Razor.Animations;

public class AnimatedIconConfig
{
    public string Size { get; set; } = "160px";
    public int Frame { get; set; }
    public bool Loop { get; set; }
    public float Speed { get; set; }= 1f;
    public int Direction { get; set; } = 1;
    public string? Class { get; set; }
    public string? Style { get; set; }
    public string? Source { get; set; }
    public string? Path { get; set; } = "_content/PrilaTo.Core.Razor/animations";
    public AnimationTrigger Trigger { get; set; }
    public int LoopDelay { get; set; }
    public string? PrimaryColor { get; set; }
    public string? SecondaryColor { get; set; }
    public StrokeThickness Stroke { get; set; }
    public string? Target { get; set; }
    public string? State { get; set; }
    public LoadingMethod Loading { get; set; }
    public string? IconName { get; set; }
}
