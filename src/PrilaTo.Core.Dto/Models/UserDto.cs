/*
 * A user with display name, level, a 64-bit right mask, a default stock and option flags.
 */
namespace PrilaTo.Core.Dto.Models
{
    public class UserDto
    {
        public int IdUser { get; set; }
        public string DisplayName { get; set; }
        public string Userlevel { get; set; }
        public long UserRightmask { get; set; }
        public StockDto DefaultStock { get; set; }
        /// <summary>
        /// A [Flags] enum, so several options combine into one value.
        /// </summary>
        public UserOptionFlagDto UserOptionFlags { get; set; }
    }
}
