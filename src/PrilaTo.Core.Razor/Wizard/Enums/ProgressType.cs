/*
 * Names how a wizard shows progress: none, horizontal, vertical or as a step count.
 */
namespace PrilaTo.Core.Razor.Wizard.Enums;

public enum ProgressType
{
    None,
    Horizontal,
    Vertical,
    StepsCount
}
