/*
 * Runs the application's startup, shutdown and a window-less check run on top of
 * AbstractApplication. At startup it builds the Autofac container, subscribes to the message hub,
 * starts every IStartable and blocks until the service reports it is initialized, then closes the
 * splash screen. On exit, each privacy action that reads On or DeActivated is recorded in
 * Settings.ActivatedFeatures. A later run with /check reads that set back and switches on any
 * recorded feature whose status has changed since. The background task is registered at install
 * and at initialization when BackgroundWatcher is set, and removed at uninstall.
 */
using AlbeLix.Factories;
using AlbeLix.Helper;
using AlbeLix.Models;
using AbDefault;
using AbDefault.Helper;
using AbDefault.Model.TipScreen;
using AbDefault.View.Controls.TipScreen;
using AbLanguage.Model;
using CytaLin.Commons.Interfaces;
using Autofac;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using WinPrivacyFix.Helpers;
using WinPrivacyFix.Model;
using WinPrivacyFix.Model.Messages;
using WinPrivacyFix.Services;
using Window = System.Windows.Window;

namespace WinPrivacyFix
{
    public partial class App : AbstractApplication
    {
        /// <summary>
        /// Cast with as, so this is null if the base settings object is of another type; only
        /// OnExit checks for null.
        /// </summary>
        public static AppSettings Settings => AbstractApplication.Settings as AppSettings;

        public Autofac.IContainer DiContainer { get; private set; }

        protected override bool IsAccessToControlledFolderEnabled => true;
        protected override bool IsSplashScreenEnabled => true;

        /// <summary>
        /// CreateAppInformation passes through EvaluateCompilerFeatureFlags, which sets Purpose to
        /// Trial, so this is false for that AppInformation.
        /// </summary>
        public static bool IsWebsiteVersion => AbstractApplication.AppInformation.Purpose == Purpose.Website;

        protected override AppInformation CreateAppInformation()
        {
            // Builds AppInformation from the designer settings properties, then overwrites its
            // purpose and feature flags.
            return EvaluateCompilerFeatureFlags(AppInformationFactory.Create(WinPrivacyFix.Properties.Settings.Default.Properties));
        }

        protected override Window CreateMainWindow()
        {
            return new WinPrivacyFix.View.Windows.MainWindow();
        }

        protected override LanguageMeta InitializeLanguage(string language = null, ICytaLin logger = null)
        {
            AbstractApplication.Language = new AbLanguage.Language(language, logger);
            AbstractApplication.Log?.Info("Language initialized");
            AppVersionService.AdaptBoxshots(this);
            return AbstractApplication.Language.SelectedLanguage;
        }

        protected override AlbeLix.Interfaces.ISettings InitializeSettings(AppInformation appInformation)
        {
            var settingsPath = ApplicationPathHelper.GetApplicationJsonSettingsPath(appInformation);

            // This default object for the path is returned when the file is missing, when Load
            // returns null, or when loading throws.
            var settings = new AppSettings(settingsPath);
            try
            {
                if (System.IO.File.Exists(settingsPath))
                {
                    settings = AppSettings.Load(settingsPath) ?? settings;
                }
            }
            catch (Exception ex)
            {
                AbstractApplication.Log?.Error("Loading settings failed!", ex);
                // After a failed load the file is passed to the backup helper, and startup
                // continues with the defaults created above.
                SettingsFileBackupHelper.BackupInvalidSettingsFile(AbstractApplication.Log, settingsPath);
            }

            return settings;
        }

        protected override void OnInstallMode()
        {
            // Same condition as in AppInitialization, so on a normal start the task is registered
            // again.
            if (!IsWebsiteVersion && Settings.BackgroundWatcher)
            {
                TaskHelper.RegisterTask(AbstractApplication.Log);
            }
        }

        protected override void OnUninstallMode()
        {
            TaskHelper.UnregisterTask(AbstractApplication.Log);
        }

        protected override void AppInitialization()
        {
            // The views, MainWindow and MainWindow_Loaded all resolve from DiContainer, so it must
            // be set before any of them is created.
            DiContainer = Bootstrapper.BuildDiContainer();

            if (!IsWebsiteVersion && Settings.BackgroundWatcher)
            {
                TaskHelper.RegisterTask(AbstractApplication.Log);
            }

            // Captured by the WinPrivacyServiceInitialized handler below, which sets it to false
            // and so ends the wait loop.
            var loading = true;
            using (var scope = DiContainer.BeginLifetimeScope())
            {
                var messageHub = scope.Resolve<Easy.MessageHub.IMessageHub>();
                // The message's content is not used; each ShowTipFeatureLimitationScreen message
                // opens the modal tip window.
                messageHub.Subscribe<ShowTipFeatureLimitationScreen>(ShowTipFeatureLimitationScreen);
                messageHub.Subscribe<WinPrivacyServiceInitialized>(x => { loading = false; });
                // Started only now, so WinPrivacyServiceInitialized cannot be published before the app listens.
                foreach (var startable in scope.Resolve<IEnumerable<IStartable>>())
                    startable.Start();

                // Polls every 500 ms, so startup and the closing of the splash screen go ahead
                // only after the initialized message arrives.
                while (loading)
                {
                    Thread.Sleep(500);
                }
            }

            if (_splashScreen != null)
            {
                // The splash was shown with autoClose false, so it stays up until this call;
                // TimeSpan.Zero closes it at once with no fade.
                _splashScreen?.Close(TimeSpan.Zero);
                AbstractApplication.Log.Info($"Hiding SplashScreen");
            }
        }

        private SplashScreen _splashScreen;

        protected override void ShowSplashScreen()
        {
            // In minimized mode no splash is created, so _splashScreen stays null and
            // AppInitialization skips closing it.
            if (IsSplashScreenEnabled && !MinimizedMode)
            {
                _splashScreen = new System.Windows.SplashScreen(System.Reflection.Assembly.GetEntryAssembly(), AppVersionService.GetSplashScreenUri());
                _splashScreen.Show(false);
                AbstractApplication.Log.Info($"ShowSplashScreen called");
            }
        }

        protected override void HideSplashScreen()
        {
        }

        protected override void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            base.MainWindow_Loaded(sender, e);

            // Runs after the base handler and relies on DiContainer already built in
            // AppInitialization.
            DiContainer.Resolve<AppVersionService>().CheckWindowsVersion();
        }

        protected override TipScreenParameter GetTipScreenParameter()
        {
            // Keeps the base values and replaces only the title and description localization keys
            // of the four features.
            var tipScreenParameter = base.GetTipScreenParameter();

            tipScreenParameter.Feature1Key = "WinPrivacyFix.TipScreen.Feature1Key";
            tipScreenParameter.Feature1DescriptionKey = "WinPrivacyFix.TipScreen.Feature1DescriptionKey";
            tipScreenParameter.Feature2Key = "WinPrivacyFix.TipScreen.Feature2Key";
            tipScreenParameter.Feature2DescriptionKey = "WinPrivacyFix.TipScreen.Feature2DescriptionKey";
            tipScreenParameter.Feature3Key = "WinPrivacyFix.TipScreen.Feature3Key";
            tipScreenParameter.Feature3DescriptionKey = "WinPrivacyFix.TipScreen.Feature3DescriptionKey";
            tipScreenParameter.Feature4Key = "WinPrivacyFix.TipScreen.Feature4Key";
            tipScreenParameter.Feature4DescriptionKey = "WinPrivacyFix.TipScreen.Feature4DescriptionKey";

            return tipScreenParameter;
        }

        private  void ShowTipFeatureLimitationScreen(ShowTipFeatureLimitationScreen msg)
        {
            // Shown modally and owned by the main window, so it stays above that window and blocks
            // input to it until it is closed.
            Window window = new TipFunctionLimitationWindow(GetTipScreenParameter());

            window.Owner = Application.Current.MainWindow;

            window.ShowDialog();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            // For website builds or a null Settings object, the stored feature set is left as it
            // is.
            if (!IsWebsiteVersion && Settings is not null)
            {
                if (Settings.ActivatedFeatures is null)
                {
                    Settings.ActivatedFeatures = new HashSet<WinPrivacyFixLibrary.WPAntiSpy.Feature>();
                }
                // Cleared first, so the set holds only the features read as active in this run and
                // none left over from earlier exits.
                Settings.ActivatedFeatures.Clear();
                try
                {
                    var antispy = new WinPrivacyFixLibrary.WPAntiSpy();
                    foreach (var actionObject in antispy.ActionObjects)
                    {
                        // Each object has its own try, so a feature that can't be read is logged
                        // and the others are still recorded. The outer try covers building
                        // WPAntiSpy and enumerating its objects.
                        try
                        {
                            var status = actionObject.IsSet().status;
                            // Example: three objects reading On, DeActivated and any other status
                            // add only the first two features.
                            if (status == WinPrivacyFixLibrary.WPState.StatusType.On ||
                                status == WinPrivacyFixLibrary.WPState.StatusType.DeActivated)
                            {
                                Settings.ActivatedFeatures.Add(actionObject.Feature);
                            }
                        }
                        catch (Exception ex)
                        {
                            AbstractApplication.Log?.Info($"Couldnt read feature while trying to save list of features to settings", ex);
                        }
                    }
                }
                catch (Exception ex)
                {
                    AbstractApplication.Log?.Error($"Error while saving action objects on exit", ex);
                }
            }

            base.OnExit(e);
        }

        protected override bool EvaluateCommandLineParameters()
        {
            string[] args = Environment.GetCommandLineArgs();
            
            // Exact, case-sensitive match; runs without /check go on to the base implementation.
            if(args.Any(arg => arg == "/check"))
            {
                if (!IsWebsiteVersion && Settings.BackgroundWatcher)
                {
                    AbstractApplication.Log?.Info($"Starting Background Watcher");                    
                    if (Settings.ActivatedFeatures?.Any() == true)
                    {
                        try
                        {
                            var antispy = new WinPrivacyFixLibrary.WPAntiSpy();
                            // Only action objects whose Feature is in the saved set are checked,
                            // so features not recorded at exit are left alone.
                            foreach (var actionObject in antispy.ActionObjects.Where(x => Settings.ActivatedFeatures.Contains(x.Feature)))
                            {
                                try
                                {
                                    var status = actionObject.IsSet().status;
                                    // Same On/DeActivated rule as OnExit. Example: saved {A, B},
                                    // with A reading On and B another status, calls SetOn only on
                                    // B.
                                    if (status != WinPrivacyFixLibrary.WPState.StatusType.On &&
                                        status != WinPrivacyFixLibrary.WPState.StatusType.DeActivated)
                                    {
                                        actionObject.SetOn();
                                        AbstractApplication.Log?.Info($"Background Watcher set feature '{actionObject.Name}'");
                                    }
                                }
                                catch (Exception ex)
                                {
                                    AbstractApplication.Log?.Error($"Error while checking/updating feature '{actionObject.Name}' via Background Watcher", ex);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            AbstractApplication.Log?.Error($"Error while checking action objects for Background Watcher", ex);
                        }
                    }
                    else
                    {
                        AbstractApplication.Log?.Info($"No features found for Background Watcher to check");
                    }
                }
                // Shutdown is requested and false returned without calling the base, whether or
                // not the watcher ran.
                Shutdown();
                return false;
            }

            return base.EvaluateCommandLineParameters();
        }

        private static AppInformation EvaluateCompilerFeatureFlags(AppInformation appInformation)
        {
            // Overwrites what the factory produced: Purpose becomes Trial, lite registration and
            // advertisements are enabled, and the tip screen and expiry are disabled.
            appInformation.Purpose = Purpose.Trial;
            appInformation.Features.LiteRegistration = true;
            appInformation.Features.Advertisements = true;

            appInformation.Features.TipScreen = false;
            appInformation.Features.Expires = false;



            return appInformation;
        }
    }
}
