/*
 * Lists the states a defaults setup can report, numbered 0 to 4 in declared order.
 */
namespace PrilaTo.SelvaVel.Razor.Models;

public enum DefaultsState
{
    NotInstalled,
    Installed,
    NeedsUpdate,
    Error,
    /// <summary>
    /// The explicit 4 equals the value it would get anyway after Error (3), so the explicit value
    /// doesn't shift any numbering.
    /// </summary>
    LegacyWebView = 4
}
