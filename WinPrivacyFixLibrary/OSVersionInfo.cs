using Microsoft.Win32;

namespace WinPrivacyFixLibrary
{
    public static class OSVersionInfo
    {
        /// <summary>
        /// The Windows build number, for example 22631; 0 when it cannot be read.
        /// </summary>
        public static int BuildVersion
        {
            get
            {
                using var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion");
                return int.TryParse(key?.GetValue("CurrentBuildNumber") as string, out var build) ? build : 0;
            }
        }
    }
}
