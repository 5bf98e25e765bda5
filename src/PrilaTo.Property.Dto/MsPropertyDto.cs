/*
 * Carries one property record: id, name, value, and an optional user id and type.
 */
using System;

namespace PrilaTo.Property.Dto
{
    public class MsPropertyDto
    {
        public int IdMsProperty { get; set; }
        public string Name { get; set; }
        public int? IdUser { get; set; }
        public string Value { get; set; }
        public int? Type { get; set; }
    }
}
