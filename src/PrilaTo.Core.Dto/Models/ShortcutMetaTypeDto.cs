/*
 * A shortcut meta type: type string, caption, confidential flag and an optional Usage number.
 */
namespace PrilaTo.Core.Dto.Models
{
    public class ShortcutMetaTypeDto
    {
        public int IdShortcutMetaType { get; set; }
        public string Type { get; set; }
        public string Caption { get; set; }
        public bool Confidential { get; set; }
        public int? Usage { get; set; }
    }
}
