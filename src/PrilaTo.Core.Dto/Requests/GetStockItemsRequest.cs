namespace PrilaTo.Core.Dto.Requests
{
    /// <summary>
    /// Filter and paging for stock items. Unlike the tag request, the default order here is
    /// ascending.
    /// </summary>
    public class GetStockItemsRequest
    {
        public int? IdStockType { get; set; }
        public string SearchText { get; set; }

        //
        //Paging parameters
        // Skip    Position in the returned dataset from fist item
        // Take    Count of items to take to result from Skip Position
        public int Skip { get; set; }
        /// <summary>
        /// Default page size is 100, the same as in the other requests.
        /// </summary>
        public int Take { get; set; } = 100;


        //
        // Ordering parameters combined with the options above
        //  OrderBy:Descending      Order By Column + Descending order [Caption DESC]
        public string OrderBy { get; set; } = "IdStockType";
        public bool Descending { get; set; }
        /// <summary>
        /// When true, each item is asked to carry its StockTypeDto, which makes the response
        /// larger.
        /// </summary>
        public bool IncludeStockType { get; set; }
        public int? IdStock { get; set; }
    }
}
