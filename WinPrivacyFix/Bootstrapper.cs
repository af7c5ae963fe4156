/*
 * Builds the Autofac container for the WPF app. Objects owned elsewhere (log, language, app
 * information, settings, the current Dispatcher) are registered as fixed instances. The message
 * hub and three services are singletons, while the remaining services and all view models get a
 * new object per resolve. The hub is configured when first created, and in debug mode it logs
 * every published event. The build skips startable components, so anything relying on auto-start
 * must be started by hand afterwards.
 */
using System;
using System.Windows;
using AbDefault;
using AbLanguage.Interface;
using AlbeLix.Models;
using CytaLin.Commons.Interfaces;
using Autofac;
using Autofac.Core;
using Easy.MessageHub;
using WinPrivacyFix.Interfaces;
using WinPrivacyFix.Services;
using WinPrivacyFix.ViewModel.ViewModels;
using WinPrivacyFix.ViewModel.ViewModels.Controls;

namespace WinPrivacyFix
{
    /// <summary>
    ///     Bootstrapper to configure Autofac ContainerBuilder
    /// </summary>
    internal static class Bootstrapper
    {
        /// <summary>
        ///     Registers the application's services and view models. WinPrivacyService is started by
        ///     the app once it listens for WinPrivacyServiceInitialized.
        /// </summary>
        public static IContainer BuildDiContainer()
        {
            var builder = new ContainerBuilder();

            // OnActivated runs SetupMessageHub once, because SingleInstance activates the hub only
            // on its first resolve; that handler resolves AppInformation and ICytaLin, so both
            // must stay registered.
            builder.RegisterType<MessageHub>().AsSelf().As<IMessageHub>().SingleInstance().OnActivated(SetupMessageHub);
            builder.RegisterInstance(AbstractApplication.Log).As<ICytaLin>();
            builder.RegisterInstance(AbstractApplication.Language).As<ILanguage>();
            builder.RegisterInstance(AbstractApplication.AppInformation);
            builder.RegisterInstance(App.Settings);
            // Read at build time, so the container must be built after the WPF Application exists;
            // with no current application this line throws a NullReferenceException.
            builder.RegisterInstance(Application.Current.Dispatcher);

            builder.RegisterType<WinPrivacyService>().AsSelf().As<IStartable>().SingleInstance();
            builder.RegisterType<AppVersionService>().SingleInstance();
            builder.RegisterType<AbMessageBoxService>().As<IMessageBoxService>().SingleInstance();
            // No lifetime is set here or on the next line, so each resolve gets a new displayer
            // and resource provider.
            builder.RegisterType<AbMessageBoxDisplayer>().As<IMessageBoxDisplayer>();
            builder.RegisterType<AppResourceProvider>().As<IAppResourceProvider>();

            builder.RegisterType<GeneralMessageBoxViewModel>();
            builder.RegisterType<ActionObjectViewModel>();
            builder.RegisterType<MainWindowViewModel>();
            builder.RegisterType<MainViewModel>();
            // Supplies null for the constructor parameter named userEmail instead of resolving it;
            // renaming that parameter breaks the match.
            builder.RegisterType<SettingsViewModel>().WithParameter("userEmail", null);
            builder.RegisterType<DevViewModel>();
            builder.RegisterType<OneClickOptimizationViewModel>();
            builder.RegisterType<WindowsWarningViewModel>();

            var container = builder.Build(Autofac.Builder.ContainerBuildOptions.IgnoreStartableComponents);
            // Created now, as that build option skips auto-activation too, so its ShowWindowsWarning
            // subscription exists before MainWindow_Loaded publishes.
            container.Resolve<IMessageBoxService>();
            return container;
        }

        /// <summary>
        ///     Setup MessageHub with global event handler to log events
        /// </summary>
        /// <param name="args"></param>
        private static void SetupMessageHub(IActivatedEventArgs<MessageHub> args)
        {
            var messageHub = args.Instance;
            var appInformation = args.Context.Resolve<AppInformation>();
            var log = args.Context.Resolve<ICytaLin>();
            
            log?.Debug("Setting up MessageHub");
            
            // Without debug mode no global handler is attached, so published events are not logged
            // here.
            if (appInformation.DebugMode)
                messageHub.RegisterGlobalHandler(GlobalEventHandler);
            
            log?.Debug("MessageHub set up.");
            return;

            void GlobalEventHandler(Type type, object eventObject)
            {
                log?.Debug($"Type: {type} - Event: {eventObject}");
            }
        }
    }
}
