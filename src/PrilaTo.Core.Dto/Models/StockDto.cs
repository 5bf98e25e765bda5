/*
 * Identifies a stock by id, caption and token, plus an integer sort order.
 */
namespace PrilaTo.Core.Dto.Models
{
    public class StockDto
    {
        public int IdStock { get; set; }
        public string Caption { get; set; }
        public string Token { get; set; }

        public int SortOrder { get; set; }
    }
}
