namespace AbDefault.Model.Pricing.Remote.Enums
{
    /// <summary>
    /// The place in the app an offer is opened from.
    /// </summary>
    public enum Dialog
    {
        SaleButton
    }
}
