using PrilaTo.Core.Dto.Models;

namespace PrilaTo.Core.Dto.Requests
{
    /// <summary>
    /// Filter for stock types. A null flag means no filter on that property; a value asks for rows
    /// matching it.
    /// </summary>
    public class GetStockTypesRequest
    {
        public int? IdStockTypeCategory { get; set; }
        public int? IdStockTypeCategoryParent { get; set; }
        public int? IdOwner { get; set; }
        public bool? DrainStockType { get; set; }
        public bool? RentalStockType { get; set; }
        public bool? SalesStockType { get; set; }
        public bool? SparePart { get; set; }
        public bool? Flightcase { get; set; }
        public bool? Deactivated { get; set; }
        public bool? Trashed { get; set; }
        /// <summary>
        /// This filter is the only one with a non-null default, so unless the caller sets null,
        /// stock types that deny booking are excluded by default.
        /// </summary>
        public bool? DenyBooking { get; set; } = false;
        public string SearchText { get; set; }

        //
        // Ordering parameters combined with the options above
        //  OrderBy:Descending      Order By Column + Descending order [Caption DESC]
        /// <summary>
        /// OrderBy is a comma list of columns. The later columns carry an "st." prefix while the
        /// first does not, so the list is evidently spliced into a query as is; keep that form when
        /// changing it.
        /// </summary>
        public string OrderBy { get; set; } = "StockTypeCategoryMainSortOrder" +
                                              ", st.CategorySortOrder" +
                                              ", st.Caption";
        public bool Descending { get; set; } = false;

        // Paging parameters
        // Skip    Position in the returned dataset from fist item
        // Take    Count of items to take to result from Skip Position
        public int Skip { get; set; } = 0;
        public int Take { get; set; } = 100;


        //Expanding the result
        public bool IncludeStockItems { get; set; } = false;
        public bool IncludeStockTypeReferences { get; set; } = false;
    }
}
