/*
 * Carries one system check outcome, a success flag plus an optional error value that defaults to
 * null.
 */
using PrilaTo.SelvaVel.Razor.Enums;

namespace PrilaTo.SelvaVel.Razor.Systemcheck;

public class SystemCheckResult
{
    public bool Success { get; set; }
    public SystemCheckError? Error { get; set; }

    public SystemCheckResult(bool success, SystemCheckError? error = null)
    {
        Success = success;
        Error = error;
    }
}
