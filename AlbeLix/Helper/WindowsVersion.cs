/*
 * Enumerates OS names with implicit values from zero, then jumps to 24.
 */
using System.Management;
using Microsoft.Win32;

namespace AlbeLix.Helper
{
    public enum WindowsVersion
    {
        UnknownVersion,
        Win98,
        WinME,
        Win2000,
        WinNT,
        WinServer2003,
        WinXP,
        WinVista,
        Win7,
        Win8,
        Win81,
        Win10, //=11

        WinServer2016 = 24,
        WinServer2019 = 25,
        /// <summary>
        /// Follows 25, so Win11 is 26 and WinServer2022 is 27.
        /// </summary>
        Win11,
        WinServer2022
    }
}
