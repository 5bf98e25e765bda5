/*
 * Holds property query criteria plus Take and Skip paging counts.
 */
namespace PrilaTo.Property.Dto
{
    public class MsPropertyFilterDto
    {
        public string Name { get; set; }
        public string Value { get; set; }
        public int? IdUser { get; set; }
        /// <summary>
        /// Non-nullable here, so an unset Type is 0.
        /// </summary>
        public int Type { get; set; }
        public int Take { get; set; }
        public int Skip { get; set; }
    }
}
