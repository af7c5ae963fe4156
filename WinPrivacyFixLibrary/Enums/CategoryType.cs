namespace WinPrivacyFixLibrary.Enums
{
    /// <summary>
    /// Groups of tweaks; the values index the main view's category order.
    /// </summary>
    public enum CategoryType
    {
        /// <summary>
        /// Never changed by one-click.
        /// </summary>
        Uncategorized = 0,
        Essential = 2,
        Recommended = 6,
        App = 3,
        Advanced = 1
    }
}
