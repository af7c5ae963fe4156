namespace WinPrivacyFix.Model.Enums;

/// <summary>
/// Kind of message box; it picks the icon.
/// </summary>
public enum MessageBoxType
{
  Neutral,
  Info,
  Warning,
  Error,
  Confirmation
}
