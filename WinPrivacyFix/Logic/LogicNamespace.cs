namespace WinPrivacyFix.Logic;

/// <summary>
/// Declares the WinPrivacyFix.Logic namespace, which the view models import; the tweak logic itself
/// is in WinPrivacyFixLibrary.
/// </summary>
internal static class LogicNamespace
{
}
