/*
 * Message carrying the settings category that should be selected.
 */
#nullable enable
using WinPrivacyFix.Model.Enums;

namespace WinPrivacyFix.Model.Messages;

public sealed class SelectSettingsCategory
{
  public SettingsCategory Category { get; }

  public SelectSettingsCategory(SettingsCategory category)
  {
    Category = category;
  }
}
