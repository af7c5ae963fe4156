namespace WinPrivacyFix.View.Extensions
{
    /// <summary>
    /// How DerivedColorExtension blends its color with MixColor.
    /// </summary>
    public enum ColorBlendMode
    {
        None,
        Hue,
        Saturation,
        Value,
        Opacity,
        MixHsv,
        MixRgb,
        Add,
        Subtract,
        Multiply
    }
}
