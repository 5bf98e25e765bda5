/*
 * Log severities numbered from 1 (Debug) up to 4 (Error).
 */
namespace PrilaTo.Logging.Dto.Enums
{
    public enum LogLevel
    {
        Debug = 1,
        Info = 2,
        Warning = 3,
        Error = 4
    }
}
