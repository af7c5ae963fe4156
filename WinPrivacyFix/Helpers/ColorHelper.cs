using System;
using System.Windows.Media;

namespace WinPrivacyFix.Helpers;

/// <summary>
/// HSVA conversions: hue in degrees from 0 to 360, saturation, value and alpha from 0 to 1.
/// </summary>
public static class ColorHelper
{
  public static (double h, double s, double v, double a) ColorToHSVA(Color color)
  {
    double r = color.R / 255d, g = color.G / 255d, b = color.B / 255d;
    var max = Math.Max(r, Math.Max(g, b));
    var delta = max - Math.Min(r, Math.Min(g, b));

    double h = 0;
    if (delta > 0)
    {
      if (max == r)
        h = 60 * ((g - b) / delta % 6);
      else if (max == g)
        h = 60 * ((b - r) / delta + 2);
      else
        h = 60 * ((r - g) / delta + 4);
    }

    return (h < 0 ? h + 360 : h, max == 0 ? 0 : delta / max, max, color.A / 255d);
  }

  public static Color ColorFromHSVA(double h, double s, double v, double a)
  {
    var c = v * s;
    var sector = h % 360 / 60;
    var x = c * (1 - Math.Abs(sector % 2 - 1));
    var (r, g, b) = (int)sector switch
    {
      0 => (c, x, 0d),
      1 => (x, c, 0d),
      2 => (0d, c, x),
      3 => (0d, x, c),
      4 => (x, 0d, c),
      _ => (c, 0d, x)
    };
    var m = v - c;
    return Color.FromArgb(ToByte(a), ToByte(r + m), ToByte(g + m), ToByte(b + m));
  }

  /// <summary>
  /// Turns the hue by relativeHue of a full turn and scales saturation, value and opacity by their
  /// factors (1 keeps them).
  /// </summary>
  public static Color ModifyHSVA(Color color, double relativeHue, double relativeSaturation, double relativeValue, double relativeOpacity)
  {
    var (h, s, v, a) = ColorToHSVA(color);
    return ColorFromHSVA(((h + relativeHue * 360) % 360 + 360) % 360,
      MathHelper.Clamp(s * relativeSaturation, 0, 1),
      MathHelper.Clamp(v * relativeValue, 0, 1),
      MathHelper.Clamp(a * relativeOpacity, 0, 1));
  }

  private static byte ToByte(double value) => (byte)Math.Round(MathHelper.Clamp(value, 0, 1) * 255);
}
