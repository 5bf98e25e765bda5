/*
 * Plain data holder for one user right record, with settable properties and no validation or
 * behavior.
 */
using System;

namespace PrilaTo.UserRight.Dto
{
    public  class MsUserRightDto
    {
        public int IdMsUserRight { get; set; }
        public string Type { get; set; }
        public string Caption { get; set; }
        public int Sortorder { get; set; }
        public bool StockRight { get; set; }

    }
}
