namespace PrilaTo.Core.Razor.Animations;

/// <summary>
/// Lowercase member names are used directly as attribute values.
/// </summary>
public enum AnimationEvent
{
    ready,
    refresh,
    complete,
    frame
}

/// <summary>
/// Lowercased into the trigger attribute, words joined by hyphens, e.g. LoopOnHover becomes "loop-on-hover".
/// </summary>
public enum AnimationTrigger
{
    In,
    Click,
    Hover,
    Loop,
    LoopOnHover,
    Morph,
    Boomerang,
    Sequence,
    LoopDelay
}

public enum LoadingMethod
{
    Lazy,
    Interaction
}

public enum StrokeThickness
{
    Light,
    Regular,
    Bold
}
