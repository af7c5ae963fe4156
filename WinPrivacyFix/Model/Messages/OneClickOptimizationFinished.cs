/*
 * Empty hub message published whenever a one-click run ends.
 */
namespace WinPrivacyFix.Model.Messages;

public class OneClickOptimizationFinished
{
}
