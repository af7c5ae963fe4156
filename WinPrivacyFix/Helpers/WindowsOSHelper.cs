using AlbeLix.Helper;

namespace WinPrivacyFix.Helpers;

/// <summary>
/// Windows 10 or 11 by the build number (22000 and up is 11).
/// </summary>
public static class WindowsOSHelper
{
  public static bool IsCurrentOSWindows10() => WindowsVersionHelper.Version == WindowsVersion.Win10;

  public static bool IsCurrentOSWindows11() => WindowsVersionHelper.Version == WindowsVersion.Win11;
}
