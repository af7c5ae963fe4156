/*
 * Empty message asking to show the feature limitation tip screen.
 */
namespace WinPrivacyFix.Model.Messages;

public sealed class ShowTipFeatureLimitationScreen
{
}
