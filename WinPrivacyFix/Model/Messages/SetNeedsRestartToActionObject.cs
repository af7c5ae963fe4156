/*
 * Hub message telling listeners whether the given feature needs a restart after it was switched on
 * or off.
 */
using WinPrivacyFixLibrary;

namespace WinPrivacyFix.Model.Messages;

public sealed class SetNeedsRestartToActionObject
{
  public WPAntiSpy.Feature Feature      { get; }
  public bool              NeedsRestart { get; }

  public SetNeedsRestartToActionObject(WPAntiSpy.Feature feature, bool needsRestart)
  {
    Feature      = feature;
    NeedsRestart = needsRestart;
  }
}
