/*
 * Hub message with the new progress percentage, from 0 to 100.
 */
namespace WinPrivacyFix.Model.Messages;

public sealed class ProgressChanged
{
  public int Progress { get; }

  public ProgressChanged(int progress)
  {
    Progress = progress;
  }
}
