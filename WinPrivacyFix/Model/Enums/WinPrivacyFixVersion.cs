namespace WinPrivacyFix.Model.Enums;

/// <summary>
/// The edition: the names build the product names Win10PrivacyFix and Win11PrivacyFix.
/// </summary>
public enum WinPrivacyFixVersion
{
  Win10,
  Win11
}
