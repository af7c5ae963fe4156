/*
 * Switches the app's identity between its Win10 and Win11 variants using the static Version, which
 * starts as Win11. Static helpers use it to pick a boxshot resource key, app information and a
 * splash screen path. Their "inverted" flag asks for the other variant instead. Instance members
 * change the version, compare it with the running OS and publish ShowWindowsWarning on a mismatch,
 * and fill translations with 10 or 11. Every helper reads Version when it is called, so results
 * change after SetVersion.
 */
using System;
using System.Windows;
using System.Windows.Media.Imaging;
using AlbeLix.Models;
using AbLanguage.Interface;
using CytaLin.Commons.Interfaces;
using Easy.MessageHub;
using WinPrivacyFix.Helpers;
using WinPrivacyFix.Model.Enums;
using WinPrivacyFix.Model.Messages;

namespace WinPrivacyFix.Services;

/// <summary>
/// In order to apply promo campaigns, we have to specify different registration and pricing on our backend.
/// 
/// Since we cannot use the same <see cref="AppInformation"/> for Win10 and Win11
/// we created this service to perform the dynamic version switch.
/// </summary>
public class AppVersionService
{
    private readonly ICytaLin _log;
    private readonly IMessageHub _messageHub;
    private readonly ILanguage _language;

    /// <summary>
    /// Static with a private setter, so SetVersion is the only writer, and one value is shared by
    /// all instances and static helpers.
    /// </summary>
    public static WinPrivacyFixVersion Version { get; private set; } = WinPrivacyFixVersion.Win11;

    public AppVersionService(ICytaLin log, IMessageHub messageHub, ILanguage language)
    {
        _log = log;
        _messageHub = messageHub;
        _language = language;

        // Logs the version current at construction; a later SetVersion is not reflected in this
        // message.
        if (Version == WinPrivacyFixVersion.Win11)
        {
            _log?.Info($"Starting as {nameof(WinPrivacyFixVersion.Win11)}PrivacyFix");
        }
        else
        {
            _log?.Info($"Starting as {nameof(WinPrivacyFixVersion.Win10)}PrivacyFix");
        }
    }

    public static void AdaptBoxshots(Application application)
    {
        // Both branches do the same thing because GetBoxshotUri already picks the key from
        // Version. One image is stored under two resource keys, and that image is null if the
        // resource is missing or is not a BitmapImage.
        switch (Version)
        {
            case WinPrivacyFixVersion.Win10:
                var boxShot10 = application.TryFindResource(GetBoxshotUri(inverted: false)) as BitmapImage;
                application.Resources.Add("AbDefault.Screens.BoxShotImage", boxShot10);
                application.Resources.Add("RegistrationBoxShotBitmapImage", boxShot10);
                break;
            case WinPrivacyFixVersion.Win11:
                var boxShot11 = application.TryFindResource(GetBoxshotUri(inverted: false)) as BitmapImage;
                application.Resources.Add("AbDefault.Screens.BoxShotImage", boxShot11);
                application.Resources.Add("RegistrationBoxShotBitmapImage", boxShot11);
                break;
            default:
                throw new ArgumentException("Unsupported version value");
        }
    }

    public static AppInformation GetAppInformationForVersion(bool inverted)
    {
        // Example: with Version Win11 and inverted true this resolves to Win10, giving AppId 62,
        // AppName "Win10PrivacyFix" and PromoTag "WPF-W".
        var version = GetInvertedVersion(inverted);
        var appInfo = new AppInformation();

        switch (version)
        {
            case WinPrivacyFixVersion.Win10:
                appInfo.AppId = 62;
                appInfo.AppName = "Win10PrivacyFix";
                appInfo.PromoTag = "WPF-W";
                appInfo.Title = "Win10PrivacyFix";
                break;
            case WinPrivacyFixVersion.Win11:
                appInfo.AppId = 147;
                appInfo.AppName = "Win11PrivacyFix";
                appInfo.PromoTag = "WEP-W";
                appInfo.Title = "Win11PrivacyFix";
                break;
            default:
                throw new ArgumentException("Unsupported version value");
        }

        return appInfo;
    }

    /// <summary>
    /// The returned string is a resource key, used with TryFindResource or FindResource, not a file
    /// path.
    /// </summary>
    public static string GetBoxshotUri(bool inverted)
    {
        var version = GetInvertedVersion(inverted);
        switch (version)
        {
            case WinPrivacyFixVersion.Win10:
                return "WinPrivacyFix.Boxshots.Win10";
            case WinPrivacyFixVersion.Win11:
                return "WinPrivacyFix.Boxshots.Win11";
            default:
                throw new ArgumentException("Unsupported version value");
        }
    }

    /// <summary>
    /// Ignores inversion and always follows the current Version.
    /// </summary>
    public static string GetSplashScreenUri()
    {
        switch (Version)
        {
            case WinPrivacyFixVersion.Win10:
                return "/Resources/Images/win10_splashscreen.png";
            case WinPrivacyFixVersion.Win11:
                return "/Resources/Images/win11_splashscreen.png";
            default:
                throw new ArgumentException("Unsupported version value");
        }
    }

    /// <summary>
    /// Although this is an instance method, it changes the shared static Version, which affects
    /// every static helper from then on.
    /// </summary>
    public void SetVersion(WinPrivacyFixVersion version)
    {
        Version = version;
        _log?.Debug($"Set {nameof(WinPrivacyFixVersion)} to {version}");
    }

    public void CheckWindowsVersion()
    {
        // A mismatch does not throw; it only logs and publishes ShowWindowsWarning for subscribers
        // to handle.
        switch (Version)
        {
            case WinPrivacyFixVersion.Win10:
                CheckIfRunningOnWindows10();
                break;
            case WinPrivacyFixVersion.Win11:
                CheckIfRunningOnWindows11();
                break;
            default:
                throw new ArgumentException("Unsupported version value");
        }
    }

    /// <summary>
    /// The translation is expected to hold a {0} placeholder for the Windows number. Example:
    /// Version Win10 with inverse true formats 11 into it. A text without a placeholder comes back
    /// unchanged.
    /// </summary>
    public string GetTranslationForWindowsVersion(string key, bool inverse = false)
    {
        switch (Version)
        {
            case WinPrivacyFixVersion.Win10:
                return string.Format(_language.GetTranslation(key), inverse ? 11 : 10);
            case WinPrivacyFixVersion.Win11:
                return string.Format(_language.GetTranslation(key), inverse ? 10 : 11);
            default:
                throw new ArgumentException("Unsupported version value");
        }
    }

    /// <summary>
    /// Example: Version Win11 gives Win10 when inverted is true and Win11 when it is false; any
    /// value other than Win11 inverts to Win11.
    /// </summary>
    private static WinPrivacyFixVersion GetInvertedVersion(bool inverted)
    {
        return inverted
            ? Version == WinPrivacyFixVersion.Win11 ? WinPrivacyFixVersion.Win10 : WinPrivacyFixVersion.Win11
            : Version;
    }

    private void CheckIfRunningOnWindows10()
    {
        if (!WindowsOSHelper.IsCurrentOSWindows10())
        {
            _log?.Warn("Found Windows version is not Windows 10");
            _messageHub.Publish(new ShowWindowsWarning());
        }
    }

    private void CheckIfRunningOnWindows11()
    {
        if (!WindowsOSHelper.IsCurrentOSWindows11())
        {
            _log?.Warn("Found Windows version is not Windows 11");
            _messageHub.Publish(new ShowWindowsWarning());
        }
    }
}
