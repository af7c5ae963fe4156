namespace WinPrivacyFix.View.Extensions
{
    /// <summary>
    /// Where RelativeTranslateManager measures a translation from and to.
    /// </summary>
    public enum RelativeTranslateMode
    {
        CenterToBoundary,
        OriginToBoundary,
        BoundaryToInside,
        BoundaryToOutside
    }
}
