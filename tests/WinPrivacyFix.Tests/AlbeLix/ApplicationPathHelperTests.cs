/*
 * Tests where the app keeps its files: per-user data goes under local application data, first the
 * company folder and then the app folder, and the install folder is read from the setup's
 * uninstall registry entry. Each test either deletes what it created or starts from a fresh
 * temporary registry, so runs stay independent.
 */
using System;
using System.IO;
using AlbeLix.Helper;
using AlbeLix.Models;
using Microsoft.Win32;
using Xunit;

namespace WinPrivacyFix.Tests.AlbeLix;

public class ApplicationPathHelperTests
{
    [Fact]
    public void Local_app_data_paths_are_company_then_app_and_get_created()
    {
        var company = "Company" + Guid.NewGuid();
        var appInformation = new AppInformation { CompanyName = company, AppName = "App" };
        var companyPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), company);
        // A new GUID in the company name keeps the folder from colliding with existing ones, and
        // the finally block removes it even when an assertion fails.
        try
        {
            var settingsPath = ApplicationPathHelper.GetApplicationJsonSettingsPath(appInformation);

            Assert.Equal(Path.Combine(companyPath, "App", "Settings.json"), settingsPath);
            Assert.True(Directory.Exists(Path.Combine(companyPath, "App")));
            Assert.Equal(Path.Combine(companyPath, "App"), ApplicationPathHelper.GetApplicationLocalAppDataPath(appInformation));
            // When the app name is missing, the lookup throws NullReferenceException instead of
            // returning a path.
            Assert.Throws<NullReferenceException>(() => ApplicationPathHelper.GetApplicationLocalAppDataPath(new AppInformation { CompanyName = company }));
        }
        finally
        {
            Directory.Delete(companyPath, true);
        }
    }

    [Fact]
    public void Install_folder_comes_from_the_uninstall_key()
    {
        TestEnvironment.UseNewRegistry();
        var installFolder = TestEnvironment.NewTempDirectory();
        var appInformation = new AppInformation { SetupAppId = "{setup-id}" };

        Assert.Null(ApplicationPathHelper.GetInstallFolderPath(appInformation));

        // The key name is the setup id followed by _is1 under the uninstall path. Until the key
        // exists, the lookup above returns null.
        using (var key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{setup-id}_is1"))
            key.SetValue("InstallLocation", installFolder);

        Assert.Equal(installFolder, ApplicationPathHelper.GetInstallFolderPath(appInformation));
        Assert.Equal(Path.Combine(installFolder, "NordaZa.exe"), ApplicationPathHelper.GetNordaZaPath(appInformation));
        // The id SetupAppIdPlaceholder is rejected with ArgumentException instead of being looked
        // up.
        Assert.Throws<ArgumentException>(() => ApplicationPathHelper.GetInstallFolderPath(new AppInformation { SetupAppId = "SetupAppIdPlaceholder" }));

        // An install for the current user only.
        using (var key = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{user-id}_is1"))
            key.SetValue("InstallLocation", installFolder);
        Assert.Equal(installFolder, ApplicationPathHelper.GetInstallFolderPath(new AppInformation { SetupAppId = "{user-id}" }));
    }
}
