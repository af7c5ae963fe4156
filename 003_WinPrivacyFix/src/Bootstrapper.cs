using System;
using AlbeLix.Models;
using CytaLin.Commons.Interfaces;
using Autofac;
using Autofac.Core;
using Easy.MessageHub;

namespace WinPrivacyFix
{
    /// <summary>
    ///     Bootstrapper to configure Autofac ContainerBuilder
    /// </summary>
    internal static class Bootstrapper
    {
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
            
            // The global handler is registered only in debug mode, so release builds never log
            // every published event.
            if (appInformation.DebugMode)
                messageHub.RegisterGlobalHandler(GlobalEventHandler);
            
            log?.Debug("MessageHub set up.");
            return;

            // Local function captures log, so a missing logger just skips output instead of
            // throwing.
            void GlobalEventHandler(Type type, object eventObject)
            {
                log?.Debug($"Type: {type} - Event: {eventObject}");
            }
        }
    }
}
