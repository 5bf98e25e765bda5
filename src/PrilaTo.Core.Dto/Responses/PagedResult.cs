/*
 * One page of items, together with the total count and the Skip and Take that produced it.
 */
using System;
using System.Collections.Generic;

namespace PrilaTo.Core.Dto.Responses
{
    public sealed class PagedResult<T>
    {
        public List<T> Items { get; set; } = new List<T>();
        public int TotalItems { get; set; }
        public int Take { get; set; }
        public int Skip { get; set; }
        /// <summary>
        /// Rounds up, e.g. 250 items with Take 100 give 3 pages.
        /// </summary>
        public int TotalPages => (int)Math.Ceiling((double)TotalItems / Take);
    }
}
