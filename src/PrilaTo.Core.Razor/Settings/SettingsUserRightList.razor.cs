using Microsoft.AspNetCore.Components;
using PrilaTo.UserRight.Dto;

namespace PrilaTo.Core.Razor.Settings
{
    public partial class SettingsUserRightList : ComponentBase
    {
        /// <summary>
        /// Gets or sets the collection of user rights associated with the user.
        /// </summary>
        [Parameter] public List<MsUserRightDto>? UserRights { get; set; }
    }
}
