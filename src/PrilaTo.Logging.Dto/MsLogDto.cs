/*
 * One log entry; LogLevel is stored as a plain int rather than as the LogLevel enum.
 */
namespace PrilaTo.Logging.Dto
{
    public class MsLogDto
    {
        public int LogLevel { get; set; }
        public string? Message { get; set; }
        public string? Source { get; set; }
        public string? Exception { get; set; }
        public string? StackTrace { get; set; }
        public DateTime Timestamp { get; set; }
    }
}
