/*
 * Describes a service type by its caption, three numeric limits (operating hours, usage days,
 * calendar days), two operator strings, work instructions and several boolean switches for checks
 * and warnings.
 */
namespace PrilaTo.Core.Dto.Models
{
    public class ServiceTypeDto
    {
        public int IdServiceType { get; set; }
        public string Caption { get; set; }
        public int MaxOperatingHours { get; set; }
        public string ServiceOperator1 { get; set; }
        public int MaxUsageDays { get; set; }
        public string ServiceOperator2 { get; set; }
        public int MaxCalendarDays { get; set; }
        public string Description { get; set; }
        public bool DGUVV3Integration { get; set; }
        public string WorkInstructions { get; set; }
        public bool CheckNewDevices { get; set; }
        public bool WarnOnLoad { get; set; }
        public bool WarnOnUnload { get; set; }
    }
}
