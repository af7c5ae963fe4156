namespace WinPrivacyFix.Model.Enums;

/// <summary>
/// One-click levels: Safe and Standard restore Windows' defaults, Default applies the recommended
/// tweaks, Advanced all of them.
/// </summary>
public enum OneClickOptimizationLevel
{
  Safe,
  Standard,
  Default,
  Advanced
}
