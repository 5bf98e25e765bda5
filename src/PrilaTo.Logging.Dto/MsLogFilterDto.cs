/*
 * Log query criteria: level, date range, client, text fields, and Take/Skip paging.
 */
namespace PrilaTo.Logging.Dto
{
    /// <summary>
    /// Zero, null or empty members filter nothing.
    /// </summary>
    public class MsLogFilterDto
    {
        /// <summary>
        /// 0, the no-filter value, lies outside the LogLevel enum's range of 1 to 4.
        /// </summary>
        public int LogLevel { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public int IdClient { get; set; }
        public string? Source { get; set; }
        public string? Message { get; set; }
        public string? Exception { get; set; }
        public string? StackTrace { get; set; }
        public int Take { get; set; }
        public int Skip { get; set; }
    }
}
