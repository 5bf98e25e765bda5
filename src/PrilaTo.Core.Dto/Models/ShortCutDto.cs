/*
 * Describes a stored shortcut to a file, tied to an object through an object type id and an object
 * id, with its meta types.
 */
using System;
using System.Collections.Generic;

namespace PrilaTo.Core.Dto.Models
{
    public class ShortCutDto
    {
        public int IdShortCut { get; set; }
        public int IdShortCutObjectType { get; set; }
        public int IdObject { get; set; }
        public string Filename { get; set; }
        public string FilePath { get; set; }
        public string Caption { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Starts as an empty list, so it is not null after construction unless a caller assigns
        /// null.
        /// </summary>
        public List<ShortcutMetaTypeDto> ShortcutMetaTypes { get; set; } = new List<ShortcutMetaTypeDto>();
        public DateTime CreationTime { get; set; }
        /// <summary>
        /// Nullable, unlike CreationTime, so an entry can carry no update time.
        /// </summary>
        public DateTime? UdateTime { get; set; }
    }
}
