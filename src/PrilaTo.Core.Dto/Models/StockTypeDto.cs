/*
 * Describes one stock type in full: its category and parent category with their sort values,
 * numbers and caption, inventory counts, dimensions and power, and many boolean flags that deny or
 * allow booking, loading, transfers and scan bounds on check out and check in. It also carries a
 * settings object, its stock items and its references to other stock types.
 */
using System.Collections.Generic;

namespace PrilaTo.Core.Dto.Models
{
    public class StockTypeDto
    {
        public int IdStockType { get; set; }
        public int IdOwner { get; set; }
        public int IdStockTypeCategory { get; set; }
        public string StockTypeCategoryCaption { get; set; }
        public int StockTypeCategorySortPosition { get; set; }
        public int StockTypeCategoryMainSortOrder { get; set; }
        /// <summary>
        /// The parent category fields are plain ints and strings, so a category without a parent
        /// still reports an id, 0 if never set.
        /// </summary>
        public int IdStockTypeCategoryParent { get; set; }
        public string StockTypeCategoryParentCaption { get; set; }
        public int StockTypeCategoryParentSortPosition { get; set; }
        public int CategorySortOrder { get; set; }
        public string Number { get; set; }
        public string CustomNumber { get; set; }
        public string Caption { get; set; }
        public string Comment { get; set; }
        /// <summary>
        /// Inventory, InventoryBase and InventorySales are separate counts; none is computed from
        /// the others here.
        /// </summary>
        public int Inventory { get; set; }
        public int InventoryBase { get; set; }
        public int InventorySales { get; set; }
        public decimal Weight { get; set; }
        public decimal Height { get; set; }
        public decimal Width { get; set; }
        public decimal Depth { get; set; }
        /// <summary>
        /// Volume is stored on its own, not derived from Height, Width and Depth, so whatever fills
        /// it must keep them in line.
        /// </summary>
        public decimal Volume { get; set; }
        public decimal RealPower { get; set; }
        public decimal ApparentPower { get; set; }
        public string Barcode { get; set; }
        public bool IsPrintable { get; set; }
        public bool IsDrainStockType { get; set; }
        public bool IsSparePart { get; set; }
        public bool IsRentalStockType { get; set; }
        public bool IsSalesStockType { get; set; }
        public bool IsFlightcase { get; set; }
        public int IdUnit { get; set; }
        public string UnitCaption { get; set; }
        public int PackingUnit { get; set; }
        public int IdShortCutDefaultPicture { get; set; }
        public int IdShortCutImage { get; set; }
        public bool Trashed { get; set; }
        public bool Deactivated { get; set; }
        public bool DenyBooking { get; set; }
        public bool DenyLoading { get; set; }
        public bool DenySubhire { get; set; }
        public bool DenyPurchaseOrder { get; set; }
        public bool DenySale { get; set; }
        public bool DenyManufacturing { get; set; }
        public bool DenyTransfers { get; set; }
        public bool DenyTransfersWithoutApproval { get; set; }
        public bool NotLoadable { get; set; }
        public bool DenyManualBooking { get; set; }
        /// <summary>
        /// Each direction has three scan-bounds flags; the class does not enforce that only one per
        /// direction is set, so code that fills it has to keep them consistent.
        /// </summary>
        public bool CheckOutNoScanBounds { get; set; }
        public bool CheckOutScanAlwaysBounds { get; set; }
        public bool CheckOutScanBoundsOnChange { get; set; }
        public bool CheckInNoScanBounds { get; set; }
        public bool CheckInScanAlwaysBounds { get; set; }
        public bool CheckInScanBoundsOnChange { get; set; }
        /// <summary>
        /// Not initialized, unlike the two lists below, so it stays null until assigned.
        /// </summary>
        public StockType2TelnoviaSettingDto StockType2TelnoviaSetting { get; set; }
        /// <summary>
        /// Both lists start empty, so callers can add or iterate without a null check unless null
        /// is assigned.
        /// </summary>
        public List<StockItemDto> StockItems { get; set; } = new List<StockItemDto>();
        public List<StockTypeReferenceDto> StockTypeReferences { get; set; } = new List<StockTypeReferenceDto>();
    }
}
