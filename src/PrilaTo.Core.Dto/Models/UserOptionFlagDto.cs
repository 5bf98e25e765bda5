using System;

namespace PrilaTo.Core.Dto.Models
{
    /// <summary>
    /// Bit flags combined with OR. Each value must stay a distinct power of two; for example
    /// Manager with ItemManager is 4096 + 8192 = 12288.
    /// </summary>
    [Flags]
    public enum UserOptionFlagDto
    {
        /// <summary>
        /// [BIT 00]
        /// </summary>
        ADAuthorizationWindowsClient = 1,
        /// <summary>
        /// [BIT 01]
        /// </summary>
        ADAuthorizationWebApp = 2,

        /// <summary>
        /// [BIT 02]
        /// </summary>
        UserRightGroup = 4,

        /// <summary>
        /// [BIT 03]
        /// </summary>
        CRMGroup = 8,

        /// <summary>
        /// [BIT 04]
        /// </summary>
        WorkflowGroup = 16,

        /// <summary>
        /// [BIT 05]
        /// </summary>
        WebAppOnlyIntern = 32,

        /// <summary>
        /// [BIT 06]
        /// </summary>
        WinClientAutoLogoff = 64,

        /// <summary>
        /// [BIT 07]
        /// </summary>
        ADSync = 128,

        /// <summary>
        /// [BIT 08]
        /// </summary>
        M365Enabled = 256,

        /// <summary>
        /// [BIT 09]
        /// </summary>
        EnforceSecurePassword = 512,

        /// <summary>
        /// [BIT 8] (with BIT 10)
        ///
        /// -> Login with "real" M365 Credentials
        /// </summary>
        EnforceM365Login = 1024,

        /// <summary>
        /// [BIT 11]
        ///
        /// -> manager filter
        /// </summary>
        ManagerFilterActive = 2048,

        /// <summary>
        /// [BIT 12]
        ///
        /// -> manager flags
        /// </summary>
        Manager = 4096,

        /// <summary>
        /// [BIT 13]
        ///
        /// -> item manager flags
        /// </summary>
        ItemManager = 8192,

        /// <summary>
        /// [BIT 14]
        ///
        /// -> staff manager flags
        /// </summary>
        StaffManager = 16384,

        /// <summary>
        /// [BIT 15]
        ///
        /// -> vehicle manager flags
        /// </summary>
        VehicleManager = 32768,

        /// <summary>
        /// [BIT 16]
        ///
        /// -> password of the Active Directory account
        /// </summary>
        AdPassword = 65536
    }

}
