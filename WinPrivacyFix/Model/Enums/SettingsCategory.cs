namespace WinPrivacyFix.Model.Enums;

/// <summary>
/// The categories of the settings view.
/// </summary>
public enum SettingsCategory
{
  Program,
  About
}
