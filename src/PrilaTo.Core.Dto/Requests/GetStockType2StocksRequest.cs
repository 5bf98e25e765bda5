namespace PrilaTo.Core.Dto.Requests
{
    /// <summary>
    /// Filter for stock type to stock assignments, meaning the storage places of a stock type
    /// within a stock.
    /// </summary>
    public class GetStockType2StocksRequest
    {
        public int? IdStockType { get; set; }
        public int? IdStock { get; set; }
        public string StorageLocation { get; set; }

        //
        //Paging parameters
        // Skip    Position in the returned dataset from fist item
        // Take    Count of items to take to result from Skip Position
        public int Skip { get; set; }
        public int Take { get; set; } = 100;


        //
        // Ordering parameters combined with the options above
        //  OrderBy:Descending      Order By Column + Descending order [Caption DESC]
        public string OrderBy { get; set; } = "IdStockType2Stock";
        /// <summary>
        /// Defaults keep the result stable when paging: ascending by IdStockType2Stock.
        /// </summary>
        public bool Descending { get; set; } = false;
        /// <summary>
        /// Deactivated and Trashed are plain bools, not nullable, so the caller cannot ask for
        /// "either"; false is always sent.
        /// </summary>
        public bool Deactivated { get; set; } = false;
        public bool Trashed { get; set; } = false;
        /// <summary>
        /// When true, only assignments with a storage location set are asked for.
        /// </summary>
        public bool StorageLocationNotNull { get; set; } = false;
    }
}
