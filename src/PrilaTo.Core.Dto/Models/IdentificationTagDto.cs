/*
 * Carries one identification tag value, the stock type and stock item it belongs to, each as an id
 * and an object, and an ignore flag.
 */
namespace PrilaTo.Core.Dto.Models
{
    public class IdentificationTagDto
    {
        public int IdIdentificationTag { get; set; }
        public string Value { get; set; }
        public int IdStockType { get; set; }
        public StockTypeDto StockType { get; set; }
        public int IdStockItem { get; set; }
        public StockItemDto StockItem { get; set; }
        public bool TelnoviaIgnore { get; set; }
    }
}
