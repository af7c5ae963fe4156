namespace WinPrivacyFixLibrary.Enums
{
    /// <summary>
    /// State of a tweak's setting. ON and OFF are other names of Set and Unset.
    /// </summary>
    public enum States
    {
        /// <summary>
        /// The setting is as Windows ships it: the tweak is not applied.
        /// </summary>
        Set,

        /// <summary>
        /// The tweak is applied.
        /// </summary>
        Unset,
        NONE,
        Experimental,
        Running,
        Stopped,
        Installed,
        Uninstalled,

        ON = Set,
        OFF = Unset
    }
}
