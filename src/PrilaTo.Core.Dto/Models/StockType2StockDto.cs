/*
 * Links a stock type to a stock, with a storage location, separate minimum inventories for rental
 * and sales, and an inventory flag.
 */
namespace PrilaTo.Core.Dto.Models
{
    public class StockType2StockDto
    {
        public int IdStockType2Stock { get; set; }
        public StockTypeDto StockType { get; set; }
        public StockDto Stock { get; set; }
        public string StorageLocation { get; set; }
        public int MinInventoryRental { get; set; }
        public int MinInventorySales { get; set; }
        public bool HasInventory { get; set; }
    }
}
