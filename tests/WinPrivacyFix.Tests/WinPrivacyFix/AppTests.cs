/*
 * Tests app-level services: registering and removing the scheduled background task, telling
 * Windows 10 from 11 by build number, and warning about the other Windows through the message hub.
 * It also covers storing activated features in settings, building message box texts from a base
 * key, checking confirmation arguments and reading app information from program settings. Task and
 * registry data are redirected to temporary files through environment variables.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AlbeLix.Factories;
using CytaLin;
using WinPrivacyFix.Helpers;
using WinPrivacyFix.Model;
using WinPrivacyFix.Model.Enums;
using WinPrivacyFix.Model.Messages;
using WinPrivacyFix.Services;
using WinPrivacyFixLibrary;
using Xunit;
using Translations = AbLanguage.Language;

namespace WinPrivacyFix.Tests.WinPrivacyFix;

public class AppTests
{
    [Fact]
    public void Background_watcher_task_is_registered_with_check_and_removed()
    {
        var tasks = TestEnvironment.NewTempPath(".txt");
        // The task list is kept in the file this variable names. A registered task shows up as one
        // line: the task name, a tab, then the quoted command.
        Environment.SetEnvironmentVariable("SCHTASKS_FILE", tasks);
        var log = new Log(null, null, target: TestEnvironment.NewTempPath(".log"), logSystemInformation: false);

        TaskHelper.RegisterTask(log);
        var registered = File.ReadAllLines(tasks);
        TaskHelper.UnregisterTask(log);
        var afterUnregister = File.ReadAllText(tasks);
        // The second removal finds no task. The failure is logged as an error that names the
        // /Delete call rather than being thrown.
        TaskHelper.UnregisterTask(log);
        var items = log.FetchBufferedLogItems();
        log.Shutdown();

        Assert.Equal($"Win11PrivacyFix Background Watcher\t\"{Environment.ProcessPath}\" /check", Assert.Single(registered));
        Assert.Equal("", afterUnregister.Trim());
        Assert.Contains(items, i => i.Contains("[ERROR]") && i.Contains("/Delete"));
    }

    [Theory]
    [InlineData("19045", true, false)]
    [InlineData("22631", false, true)]
    public void Windows_10_and_11_are_told_apart_by_the_build(string build, bool isWindows10, bool isWindows11)
    {
        // Both builds carry major version 10, so only the build number tells 19045 (Windows 10)
        // from 22631 (Windows 11).
        TestEnvironment.UseNewRegistryWithWindowsBuild(build);

        Assert.Equal(isWindows10, WindowsOSHelper.IsCurrentOSWindows10());
        Assert.Equal(isWindows11, WindowsOSHelper.IsCurrentOSWindows11());
    }

    [Fact]
    public void Version_check_warns_only_on_the_other_Windows_and_texts_name_the_edition()
    {
        var hub = new Easy.MessageHub.MessageHub();
        var warnings = 0;
        hub.Subscribe<ShowWindowsWarning>(_ => warnings++);
        // Swapping the registry between calls changes the outcome. Here only the Windows 10 build
        // publishes a warning, so the count goes from 0 to 1.
        var service = new AppVersionService(null, hub, new Translations("en", null));

        TestEnvironment.UseNewRegistryWithWindowsBuild("22631");
        service.CheckWindowsVersion();
        Assert.Equal(0, warnings);
        TestEnvironment.UseNewRegistryWithWindowsBuild("19045");
        service.CheckWindowsVersion();
        Assert.Equal(1, warnings);

        // With the Windows 10 registry still set, the plain call fills in Windows 11 and the call
        // with true fills in Windows 10.
        Assert.Equal("Privacy level of your Windows 11", service.GetTranslationForWindowsVersion("WinPrivacyFix.MainView.PrivacyLevel.SubTitle"));
        Assert.Equal("This is Windows 10", service.GetTranslationForWindowsVersion("WinPrivacyFix.CannotRun.Title", true));
    }

    [Fact]
    public void App_settings_keep_the_activated_features()
    {
        var path = TestEnvironment.NewTempPath(".json");
        var settings = new AppSettings(path) { IsFirstStart = false, BackgroundWatcher = true };
        settings.ActivatedFeatures.Add(WPAntiSpy.Feature.Recall);
        settings.ActivatedFeatures.Add(WPAntiSpy.Feature.TelemetryService);
        settings.Save();

        var loaded = AppSettings.Load(path);

        // The file is written with camel-case property names.
        Assert.Contains("\"activatedFeatures\"", File.ReadAllText(path));
        Assert.False(loaded.IsFirstStart);
        Assert.True(loaded.BackgroundWatcher);
        // The expected set is compared as a set, so the order in which features were added does
        // not matter.
        Assert.Equal(new[] { WPAntiSpy.Feature.TelemetryService, WPAntiSpy.Feature.Recall }.ToHashSet(), loaded.ActivatedFeatures);
    }

    [Fact]
    public void Message_texts_from_a_base_key_are_formatted_and_fall_back_to_the_shared_captions()
    {
        var german = new Translations("de", null);

        // The base key .Test selects the keys under the message box prefix, and args fill the
        // message's placeholder. An unknown base key throws KeyNotFoundException.
        var texts = MessageBoxTexts.FromBaseResource(".Test", german, args: "Arg0");

        Assert.Equal("Testmeldung", texts.Title);
        Assert.Equal("Dies ist eine Testmeldung mit dem Argument 'Arg0'.", texts.Message);
        Assert.Equal("Ja", texts.YesCaption);
        Assert.Equal("Abbrechen", texts.CancelCaption);
        Assert.Equal("Nicht mehr anzeigen", texts.DontShowAgainCaption);
        Assert.Throws<KeyNotFoundException>(() => MessageBoxTexts.FromBaseResource(".Missing", german));
    }

    [Fact]
    public void Confirmation_with_dont_show_again_needs_distinct_answers_and_a_setting()
    {
        var setting = false;
        var dontShowAgain = false;

        // Passing true for both trailing flags is rejected with ArgumentException, and a null
        // setting accessor with ArgumentNullException. The accessor built from the lambda writes
        // through to the captured local variable.
        Assert.Throws<ArgumentException>(() => new UserConfirmationArgs(MessageBoxCancelOptions.None, () => setting, () => dontShowAgain, true, true));
        Assert.Throws<ArgumentNullException>(() => new UserConfirmationArgs(MessageBoxCancelOptions.None, null, Accessor<bool>.FromExpression(() => dontShowAgain)));
        var args = new UserConfirmationArgs(MessageBoxCancelOptions.Close, () => setting, () => dontShowAgain);
        args.SettingAccessor.Set(true);
        Assert.True(setting);
    }

    [Fact]
    public void App_information_comes_from_the_program_settings()
    {
        // Every value here comes from the program's settings properties, including the Year entry
        // in AdditionalParameters.
        var appInformation = AppInformationFactory.Create(global::WinPrivacyFix.Properties.Settings.Default.Properties);

        Assert.Equal("Win11PrivacyFix", appInformation.AppName);
        Assert.Equal(147, appInformation.AppId);
        Assert.Equal("Obrotia", appInformation.CompanyName);
        Assert.Equal("5.02", appInformation.VersionString);
        Assert.Equal("fb89d336-fbea-44d5-b40b-af72d5d93c6a", appInformation.SetupAppId);
        Assert.Equal("2026", appInformation.AdditionalParameters["Year"]);
        Assert.NotNull(appInformation.Features);
    }
}
