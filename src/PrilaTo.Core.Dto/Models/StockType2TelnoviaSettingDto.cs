/*
 * Per-stock-type switches for quality checks, load and unload denial, and overload limits by
 * percentage and quantity.
 */
namespace PrilaTo.Core.Dto.Models
{
    public class StockType2TelnoviaSettingDto
    {
        public bool QualityCheckEnable { get; set; }
        public bool DenyLoad { get; set; }
        public bool DenyUnload { get; set; }
        /// <summary>
        /// Starts true, unlike the other flags, so overloading is allowed unless switched off.
        /// </summary>
        public bool AllowOverload { get; set; } = true;
        public int MaxOverloadPercentage { get; set; }
        public int MaxOverloadQuantity { get; set; }
    }
}
