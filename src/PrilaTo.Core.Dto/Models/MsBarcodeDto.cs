/*
 * Carries the result of looking up one scanned barcode: its raw value, whether a match was found,
 * its MsBarcodeType, and one slot for each kind of object a barcode can resolve to. The class does
 * not tie BarcodeType to which slot is filled, so code that fills it must keep the two matching.
 */
using System.Collections.Generic;
using PrilaTo.Core.Dto.Responses;

namespace PrilaTo.Core.Dto.Models
{
    public class MsBarcodeDto
    {
        public string Value { get; set; }
        public bool Found { get; set; }
        public MsBarcodeType BarcodeType { get; set; }
        public StockTypeDto StockType { get; set; }
        public StockItemDto StockItem { get; set; }
        public int? IdStockTypeService { get; set; }
        public int? IdStockTypeLocation { get; set; }
        public int? IdJob { get; set; }
        public int? IdJobPart { get; set; }
        public int? IdJobTransportation { get; set; }
        public int? IdProject { get; set; }
        public int? IdAddress { get; set; }
        public int? IdContact { get; set; }
        public int? IdPlugInStockItemServiceBgva2Log { get; set; }
        /// <summary>
        /// Nullable, so a scan that carries no amount can leave it unset instead of reporting zero.
        /// </summary>
        public int? Quantity { get; set; }
        public List<StockType2StockDto> StockType2Stocks { get; set; }
        public IdentificationTagDto IdentificationTag { get; set; }
        public WebApiInformation WebApiInformation { get; set; }
    }
}
