namespace WinPrivacyFix.Helpers;

/// <summary>
/// Checks of the system the app runs on; MainViewModel imports its members.
/// </summary>
public static class SystemCheck
{
}
