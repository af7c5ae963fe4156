/*
 * Markup extension that yields a WPF Color derived from a base color. Setting BaseColor splits it
 * into hue, saturation, value and opacity fields, which can then be overridden one by one within
 * checked ranges. ProvideValue rebuilds a color from those fields and passes it with the relative
 * factors to ColorHelper.ModifyHSVA. It then blends the result with MixColor according to MixMode
 * and MixFactor.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Markup;
using System.Windows.Media;
using WinPrivacyFix.Helpers;

namespace WinPrivacyFix.View.Extensions
{
    /// <summary>
    /// Base class for markup extensions, which return colors depending on another color object.
    /// </summary>
    [MarkupExtensionReturnType(typeof(Color))]
    public sealed class DerivedColorExtension : MarkupExtension
    {
        #region Properties

        /// <summary>
        /// Original base color to derive from.
        /// </summary>
        public Color BaseColor
        {
            get => _baseColor;
            // Writes the HSVA fields directly, skipping range checks; any Hue, Saturation, Value
            // or Opacity assigned before BaseColor is overwritten, so component overrides must
            // come after it.
            set
            {
                _baseColor = value;
                var (h, s, v, a) = ColorHelper.ColorToHSVA(_baseColor);
                _hue = h;
                _saturation = s;
                _value = v;
                _opacity = a;
            }
        }

        /// <summary>
        /// Color to use when mixing colors, when related mix mode is set.
        /// </summary>
        public Color MixColor { get; set; }

        /// <summary>
        /// The way colors should be mixed.
        /// </summary>
        public ColorBlendMode MixMode { get; set; }

        /// <summary>
        /// The factor in percent, the color values should be mixed.
        /// </summary>
        public double MixFactor { get; set; } = 0.5f;

        public double Hue
        {
            get => _hue;
            // Hue is checked against 0 to 360; the other components use ValidateAndSet's default
            // range of 0 to 1, and an out-of-range value throws ArgumentOutOfRangeException naming
            // the property.
            set => ValidateAndSet(ref _hue, value, 0f, 360f);
        }

        public double Saturation
        {
            get => _saturation;
            set => ValidateAndSet(ref _saturation, value);
        }

        public double Value
        {
            get { return _value; }
            set => ValidateAndSet(ref _value, value);
        }

        public double Opacity
        {
            get => _opacity;
            set => ValidateAndSet(ref _opacity, value);
        }

        #region Relative

        /// <summary>
        /// Relative hue in percent value.
        /// </summary>
        public double RelativeHue { get; set; }

        /// <summary>
        /// Relative saturation in percent value.
        /// </summary>
        public double RelativeSaturation { get; set; } = 1f;

        /// <summary>
        /// Relative value in percent value.
        /// </summary>
        public double RelativeValue { get; set; } = 1f;

        /// <summary>
        /// Relative opacity in percent value.
        /// </summary>
        public double RelativeOpacity { get; set; } = 1f;

        #endregion

        #endregion

        #region Fields

        private Color _baseColor;
        private double _hue;
        private double _saturation;
        private double _value;
        /// <summary>
        /// Opacity starts at 1 while the other components start at 0, so without BaseColor or
        /// overrides the HSVA input is (0, 0, 0, 1).
        /// </summary>
        private double _opacity = 1.0f;

        #endregion

        #region Methods

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Builds from the possibly overridden components rather than from _baseColor;
            // RelativeHue defaults to 0 and the other relative factors to 1.
            var color = ColorHelper.ColorFromHSVA(Hue, Saturation, Value, Opacity);
            color = ColorHelper.ModifyHSVA(color, RelativeHue, RelativeSaturation, RelativeValue, RelativeOpacity);
            var colorHue = double.NaN;
            var colorSaturation = double.NaN;
            var colorValue = double.NaN;
            var colorOpacity = double.NaN;

            var mixHue = double.NaN;
            var mixSaturation = double.NaN;
            var mixValue = double.NaN;


            // Only the HSV-based modes need HSV components of the working color and of MixColor;
            // for other modes these locals stay NaN and are never read.
            if (MixMode == ColorBlendMode.Hue || MixMode == ColorBlendMode.Saturation ||
                MixMode == ColorBlendMode.Value || MixMode == ColorBlendMode.MixHsv)
            {
                var (h, s, v, a) = ColorHelper.ColorToHSVA(color);
                colorHue = h;
                colorSaturation = s;
                colorValue = v;
                colorOpacity = a;
                var (mh, ms, mv, _) = ColorHelper.ColorToHSVA(MixColor);
                mixHue = mh;
                mixSaturation = ms;
                mixValue = mv;
            }

            switch (MixMode)
            {
                case ColorBlendMode.MixRgb:
                    // Linear interpolation per channel: with color.R 100, MixColor.R 200 and
                    // MixFactor 0.5, ApplyFactor gives 100 + 100 × 0.5 = 150; the byte cast
                    // truncates any fraction.
                    color.R = (byte) ApplyFactor(color.R, MixColor.R, MixFactor);
                    color.G = (byte) ApplyFactor(color.G, MixColor.G, MixFactor);
                    color.B = (byte) ApplyFactor(color.B, MixColor.B, MixFactor);
                    color.A = (byte) ApplyFactor(color.A, MixColor.A, MixFactor);
                    break;
                // Interpolates hue, saturation and value, takes alpha from the 0 to 1 ScA
                // channels, and builds the result from those; hue is interpolated numerically, so
                // 350 and 10 at factor 0.5 give 180.
                case ColorBlendMode.MixHsv:
                    var h = ApplyFactor(colorHue, mixHue, MixFactor);
                    var s = ApplyFactor(colorSaturation, mixSaturation, MixFactor);
                    var v = ApplyFactor(colorValue, mixValue, MixFactor);
                    var a = ApplyFactor(color.ScA, MixColor.ScA, MixFactor);
                    return ColorHelper.ColorFromHSVA(h, s, v, a);
                // Add and Subtract use WPF's Color operators, which combine the colors channel by
                // channel.
                case ColorBlendMode.Add:
                    return color + MixColor;
                case ColorBlendMode.Subtract:
                    return color - MixColor;
                case ColorBlendMode.Multiply:
                    // Normalises each channel to 0 to 1, multiplies and scales back: color.R 200
                    // and MixColor.R 128 give 200/255 × 128/255 ≈ 0.394, and 0.394 × 255 ≈ 100.4
                    // truncates to 100.
                    var r = MathHelper.Clamp((color.R / 255d) * (MixColor.R / 255d), 0d, 1d);
                    var green = MathHelper.Clamp((color.G / 255d) * (MixColor.G / 255d), 0d, 1d);
                    var blue = MathHelper.Clamp((color.B / 255d) * (MixColor.B / 255d), 0d, 1d);
                    var alpha = MathHelper.Clamp((color.A / 255d) * (MixColor.A / 255d), 0d, 1d);

                    color.R = (byte) (r * 255d);
                    color.G = (byte) (green * 255d);
                    color.B = (byte) (blue * 255d);
                    color.A = (byte) (alpha * 255d);
                    break;
                case ColorBlendMode.Hue:
                    // Each of these three modes takes one HSV component from MixColor and keeps
                    // the rest, including opacity, from the working color.
                    return ColorHelper.ColorFromHSVA(mixHue, colorSaturation, colorValue, colorOpacity);
                case ColorBlendMode.Saturation:
                    return ColorHelper.ColorFromHSVA(colorHue, mixSaturation, colorValue, colorOpacity);
                case ColorBlendMode.Value:
                    return ColorHelper.ColorFromHSVA(colorHue, colorSaturation, mixValue, colorOpacity);
                case ColorBlendMode.Opacity:
                    color.A = MixColor.A;
                    break;
                case ColorBlendMode.None:
                    break;
            }

            // MixRgb, Multiply, Opacity, None and any other MixMode value end here with the
            // working color.
            return color;
        }

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so the exception names the
        /// property being set; storage is written only after validation passes.
        /// </summary>
        private static void ValidateAndSet
        (
            ref double      storage,
            double          value,
            double          min          = 0f,
            double          max          = 1f,
            [CallerMemberName] string propertyName = null
        )
        {
            ValidateRange(value, propertyName, null, min, max);
            storage = value;
        }

        private static void ValidateRange(double value, string valueName, string message = null, double min = 0,
                                          double max = 1)
        {
            if (value < min || value > max)
                throw new ArgumentOutOfRangeException(valueName, value, message);
        }

        private static double ApplyFactor(double value1, double value2, double factor)
        {
            // Returns value1 at factor 0 and value2 at factor 1; MixFactor is not range-checked,
            // so factors outside 0 to 1 extrapolate.
            return value1 + (value2 - value1) * factor;
        }

        #endregion
    }
}
