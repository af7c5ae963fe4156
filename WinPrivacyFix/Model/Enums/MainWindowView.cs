namespace WinPrivacyFix.Model.Enums;

/// <summary>
/// The views the main window shows.
/// </summary>
public enum MainWindowView
{
  Main,
  Settings,
  Dev
}
