/*
 * Hub message that starts a one-click optimization at the given level.
 */
using WinPrivacyFix.Model.Enums;

namespace WinPrivacyFix.Model.Messages;

public sealed class PerformOneClick
{
  public OneClickOptimizationLevel Level { get; }

  public PerformOneClick(OneClickOptimizationLevel level)
  {
    Level = level;
  }
}
