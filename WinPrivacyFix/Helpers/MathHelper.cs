using System;

namespace WinPrivacyFix.Helpers;

public static class MathHelper
{
  /// <summary>
  /// Whether a and b are equal once rounded to the given number of decimals.
  /// </summary>
  public static bool Equals(double a, double b, int digits) => Math.Round(a, digits) == Math.Round(b, digits);

  public static double Clamp(double value, double min, double max) => Math.Clamp(value, min, max);
}
