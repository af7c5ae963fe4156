/*
 * Drives the WPF start-up of a derived application in a fixed order: app information, then the log
 * and settings, then the command line, then the language, then the app's own initialization
 * between the splash hooks, and finally the main window. The abstract Create and Initialize
 * methods and the virtual hooks are what a derived class fills in, and the static properties
 * expose the shared state to the rest of the program. OnExit saves the settings and shuts the log
 * down, with null checks in case start-up stopped before either was created.
 */
using System;
using System.Linq;
using System.Windows;
using AbDefault.Model.TipScreen;
using AbLanguage.Interface;
using AbLanguage.Model;
using AlbeLix.Helper;
using AlbeLix.Interfaces;
using AlbeLix.Models;
using CytaLin;
using CytaLin.Commons.Enumerations;
using CytaLin.Commons.Interfaces;

namespace AbDefault
{
    /// <summary>
    /// Base of the application: builds the app information, log, settings and language, evaluates
    /// the command line, runs the app's initialization behind its splash screen and shows the main
    /// window.
    /// </summary>
    public abstract class AbstractApplication : Application
    {
        public static AppInformation AppInformation { get; private set; }

        public static ICytaLin Log { get; private set; }

        public static ISettings Settings { get; private set; }

        /// <summary>
        /// Unlike the other statics, this one can be set from outside. OnStartup subscribes to its
        /// LanguageChanged event, so it must be assigned before that point.
        /// </summary>
        public static ILanguage Language { get; set; }

        /// <summary>
        /// Started with /minimized: no splash screen, and the main window starts minimized.
        /// </summary>
        public static bool MinimizedMode { get; private set; }

        protected virtual bool IsSplashScreenEnabled => false;

        protected virtual bool IsAccessToControlledFolderEnabled => false;

        protected abstract AppInformation CreateAppInformation();

        protected abstract ISettings InitializeSettings(AppInformation appInformation);

        protected abstract LanguageMeta InitializeLanguage(string language = null, ICytaLin logger = null);

        protected abstract void AppInitialization();

        protected abstract Window CreateMainWindow();

        protected virtual void OnInstallMode()
        {
        }

        protected virtual void OnUninstallMode()
        {
        }

        protected virtual void ShowSplashScreen()
        {
        }

        protected virtual void HideSplashScreen()
        {
        }

        protected virtual void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            Log?.Info("Main window loaded");
        }

        protected virtual TipScreenParameter GetTipScreenParameter()
        {
            return new TipScreenParameter();
        }

        /// <summary>
        /// Handles /install and /uninstall, which end the application, and /minimized; false stops
        /// the start-up.
        /// </summary>
        protected virtual bool EvaluateCommandLineParameters()
        {
            // Each switch must match a whole argument exactly and case-sensitively, so "/Install"
            // or "-install" is ignored. /install is checked first and wins if both are given.
            var args = Environment.GetCommandLineArgs();
            if (args.Contains("/install"))
            {
                Log?.Info("Install mode");
                OnInstallMode();
                // Shutdown leads to OnExit. That works here because the settings and log already
                // exist. Returning false keeps OnStartup from loading a language or creating a
                // window.
                Shutdown();
                return false;
            }

            if (args.Contains("/uninstall"))
            {
                Log?.Info("Uninstall mode");
                OnUninstallMode();
                Shutdown();
                return false;
            }

            MinimizedMode = args.Contains("/minimized");
            return true;
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // Order matters: the log is built from AppInformation and uses the Debug level only
            // when DebugMode is set, otherwise Info. The settings and the command-line handling
            // come after it so that they can log.
            AppInformation = CreateAppInformation();
            // The log file lives in the app's LocalAppData folder, which this call creates.
            ApplicationPathHelper.GetApplicationLocalAppDataPath(AppInformation);
            Log = new Log(AppInformation, typeof(AbstractApplication).Assembly.GetName().Version?.ToString(),
                AppInformation.DebugMode ? CytaLinLevel.Debug : CytaLinLevel.Info);
            Settings = InitializeSettings(AppInformation);

            if (!EvaluateCommandLineParameters())
                return;

            InitializeLanguage(Settings.Language, Log);
            // Writes every later language switch into the settings, which OnExit saves. This line
            // throws if Language has not been assigned by now.
            Language.LanguageChanged += language => Settings.Language = language.Code;

            ShowSplashScreen();
            // Runs synchronously on the UI thread, so the main window is only created once
            // initialization returns.
            AppInitialization();
            HideSplashScreen();

            MainWindow = CreateMainWindow();
            // Hooked before Show so the Loaded event cannot be missed.
            MainWindow.Loaded += MainWindow_Loaded;
            // Setting the state before Show makes the window appear minimized instead of flashing
            // in its normal size first.
            if (MinimizedMode)
                MainWindow.WindowState = WindowState.Minimized;
            MainWindow.Show();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            Settings?.Save();
            Log?.Shutdown();
            base.OnExit(e);
        }
    }
}
