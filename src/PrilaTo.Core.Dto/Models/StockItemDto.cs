/*
 * Describes one stock item: its stock type, an optional parent item, the stock it is currently in,
 * its current and last job, purchase data, identifying numbers and service and usage counters.
 */
using System;

namespace PrilaTo.Core.Dto.Models
{
    public class StockItemDto
    {
        public int IdStockItem { get; set; }
        public int IdStockType { get; set; }
        public StockTypeDto StockType { get; set; }
        /// <summary>
        /// Points to another StockItemDto, so items can nest in a parent chain; it stays null
        /// unless set.
        /// </summary>
        public StockItemDto StockItemParent { get; set; }
        public StockDto ActualStock { get; set; }
        /// <summary>
        /// Nullable, so an item need not be tied to a current job; the caption and number below
        /// belong to this same job.
        /// </summary>
        public int? ActualIdJob { get; set; }
        public string ActualJobCaption { get; set; }
        public string ActualJobNumber { get; set; }
        public int? LastIdJob { get; set; }
        public int IdOwner { get; set; }
        public DateTime? BoughtDate { get; set; }
        public decimal Price { get; set; }
        public string Serialnumber { get; set; }
        public string Inventorynumber { get; set; }
        public int Sequence { get; set; }
        public string Barcode { get; set; }
        public string Custom1 { get; set; }
        public string Custom2 { get; set; }
        /// <summary>
        /// Operating hours are decimal and usage days whole; both are nullable, so either counter
        /// may be absent.
        /// </summary>
        public decimal? ActualOperatingHours { get; set; }
        public int? ActualUsageDays { get; set; }
        public DateTime? LastService { get; set; }
        public DateTime? LastRepair { get; set; }
        public DateTime? LastMaintenance { get; set; }
        public DateTime? LastSeenTime { get; set; }
        public int IdStockType2InventoryTypeIn { get; set; }
        public int IdStockType2InventoryTypeOut { get; set; }
    }
}
