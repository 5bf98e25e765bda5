namespace PrilaTo.Core.Dto.Requests
{
    /// <summary>
    /// Filter for identification tags. Null ids and a null Value apply no filter on that field.
    /// </summary>
    public class GetIdentificationTagsRequest
    {
        public int? IdStockType { get; set; }
        public int? IdStockItem { get; set; }
        public string Value { get; set; }
        /// <summary>
        /// When true, the linked stock type or stock item is asked to be filled into each returned
        /// tag.
        /// </summary>
        public bool IncludeObject { get; set; }

        //
        //Paging parameters
        // Skip    Position in the returned dataset from fist item
        // Take    Count of items to take to result from Skip Position
        public int Skip { get; set; }
        /// <summary>
        /// Without an explicit Take, at most 100 rows come back per call.
        /// </summary>
        public int Take { get; set; } = 100;


        //
        // Ordering parameters combined with the options above
        //  OrderBy:Descending      Order By Column + Descending order [CreationTime DESC]
        public string OrderBy { get; set; } = "CreationTime";
        /// <summary>
        /// By default the newest tags come first, because CreationTime is ordered descending.
        /// </summary>
        public bool Descending { get; set; } = true;
    }
}
