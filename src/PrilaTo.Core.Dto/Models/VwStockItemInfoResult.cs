/*
 * One row of stock item info: parent barcode, current and last job, current owner and stock, whole
 * operating hours and decimal commitment days.
 */
namespace PrilaTo.Core.Dto.Models
{
    public class VwStockItemInfoResult
    {
        public int IdStockItem { get; set; }
        public string ParentBarcode { get; set; }
        public int? ActualIdJob { get; set; }
        public int? LastIdJob { get; set; }
        public int ActualIdOwner { get; set; }
        public int ActualIdStock { get; set; }
        public int OperatingHours { get; set; }
        public decimal CommitmentDays { get; set; }
    }
}
