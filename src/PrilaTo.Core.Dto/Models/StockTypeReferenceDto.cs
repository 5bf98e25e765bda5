/*
 * Links a stock type to a parent stock type with a decimal Factor and a reference type id; the
 * last four settings are nullable, so each can be left unspecified.
 */
namespace PrilaTo.Core.Dto.Models
{
    public class StockTypeReferenceDto
    {
        public int IdStockTypeReference { get; set; }
        public int IdStockType { get; set; }
        public string StockTypeCaption { get; set; }
        public int IdStockType_Parent { get; set; }
        public string StockType_ParentCaption { get; set; }
        public decimal Factor { get; set; }
        public int IdStockTypeReferenceType { get; set; }
        public int? SortOrder { get; set; }
        public bool? ReduceRentalInventory { get; set; }
        public bool? LockStockType2Job { get; set; }
        public bool? NotLoadable { get; set; }
    }
}
