namespace WinPrivacyFixLibrary.Enums
{
    /// <summary>
    /// How a checked toggle maps onto SetOn: directly, or inverted (checked calls SetOff).
    /// </summary>
    public enum SetStates
    {
        Normal,
        Invert
    }
}
