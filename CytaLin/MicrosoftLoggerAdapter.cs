/*
 * Lets Microsoft.Extensions.Logging callers write through an IAbLogger. Each Log call holds a
 * static lock, points the logger's CallingType at the outermost logging-framework frame, formats
 * the message, and dispatches it by level. It then restores CallingType to Log. Level filtering
 * happens twice: IsEnabled uses the level mapped at construction, and the wrapped logger applies
 * its own level check.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using CytaLin.Commons.Enumerations;
using CytaLin.Commons.Interfaces;
using Microsoft.Extensions.Logging;

namespace CytaLin
{
    /// <summary>
    /// Adapter for CytaLin to be usable by the .NET Common Logging Infrastructure (<see cref="Microsoft.Extensions.Logging.ILogger"/>)
    /// </summary>
    internal sealed class MicrosoftLoggerAdapter : ILogger
    {
        /// <summary>
        /// Static because several adapters can wrap the same logger, whose CallingType is shared
        /// state that must not change between being set and being logged.
        /// </summary>
        private static readonly object _callingTypeLock = new object();
        /// <summary>
        /// Frames from these namespaces, or their sub-namespaces, count as logging plumbing rather
        /// than as the caller.
        /// </summary>
        private static readonly string[] _skippedNamespaces = new[]
        {
            typeof(Microsoft.Extensions.Logging.ILogger).Namespace,
            typeof(global::CytaLin.Log).Namespace,
        };

        private readonly IAbLogger _logger;
        private readonly LogLevel _currentLogLevel;

        public MicrosoftLoggerAdapter(IAbLogger logger, CytaLinLevel currentLogLevel)
        {
            _logger = logger;
            // An unsupported level throws NotSupportedException here, from the constructor.
            _currentLogLevel = MapAbToMsLogLevel(currentLogLevel);
        }

        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
        {
            lock (_callingTypeLock)
            {
                _logger.CallingType = GetBoundaryType();

                try
                {
                    // Without a formatter the state's ToString is used, and a null state gives an
                    // empty message.
                    var message = formatter?.Invoke(state, exception) ?? state?.ToString() ?? string.Empty;
                    if (eventId.Id != 0 || !string.IsNullOrEmpty(eventId.Name))
                    {
                        // For example id 7 named "Start" gives "[7_Start] message".
                        message = $"[{eventId.Id}_{eventId.Name}] {message}";
                    }

                    // Trace has no counterpart and goes to Debug, and None writes nothing.
                    // Exceptions from the wrapped logger, such as when it is not running, reach
                    // the caller, because nothing here catches them.
                    switch (logLevel)
                    {
                        case LogLevel.Trace:
                        case LogLevel.Debug:
                            _logger.Debug(message, exception);
                            break;
                        case LogLevel.Information:
                            _logger.Info(message, exception);
                            break;
                        case LogLevel.Warning:
                            _logger.Warn(message, exception);
                            break;
                        case LogLevel.Error:
                            _logger.Error(message, exception);
                            break;
                        case LogLevel.Critical:
                            _logger.Fatal(message, exception);
                            break;
                        case LogLevel.None:
                            break;
                    }
                }
                finally
                {
                    // Restored even when logging throws, so later calls through Log report their
                    // own callers.
                    _logger.CallingType = typeof(Log);
                }
            }
        }

        public bool IsEnabled(LogLevel logLevel)
        {
            // Uses the numeric order of LogLevel: a configured Information enables Information
            // through Critical but not Trace or Debug, and OFF maps to None, which enables only
            // None.
            return _currentLogLevel <= logLevel;
        }

        public IDisposable BeginScope<TState>(TState state)
        {
            return NullScope.Instance;
        }

        private static LogLevel MapAbToMsLogLevel(CytaLinLevel logLevel)
        {
            return logLevel switch
            {
                CytaLinLevel.Debug => LogLevel.Debug,
                CytaLinLevel.Verbose => LogLevel.Trace,
                CytaLinLevel.Info => LogLevel.Information,
                CytaLinLevel.Warn => LogLevel.Warning,
                CytaLinLevel.Error => LogLevel.Error,
                CytaLinLevel.Fatal => LogLevel.Critical,
                CytaLinLevel.OFF => LogLevel.None,
                _ => throw new NotSupportedException($"CytaLinLevel {logLevel} is not supported!")
            };
        }

        private static Type GetBoundaryType()
        {
            var boundaryType = typeof(global::CytaLin.Log);
            // Skipping one frame leaves out this method itself.
            var stackTrace = new StackTrace(skipFrames: 1);

            foreach (var stackFrame in stackTrace.GetFrames())
            {
                var declaringType = stackFrame.GetMethod()?.DeclaringType;
                if (declaringType == null)
                {
                    continue;
                }

                // The "." suffix keeps a namespace such as "CytaLinX" from matching "CytaLin".
                if (_skippedNamespaces.Any(ns => declaringType.Namespace == ns || (declaringType.Namespace?.StartsWith($"{ns}.") ?? false)))
                {
                    boundaryType = declaringType;
                    continue;
                }

                // The first frame outside the skipped namespaces is the real caller. For
                // adapter.Log, called by LoggerExtensions.LogInformation, called by App.Run, the
                // boundary becomes LoggerExtensions and log4net reports App.Run.
                return boundaryType;
            }

            // Reached only when every frame belongs to a skipped namespace or has no declaring
            // type.
            return typeof(Log);
        }

        private sealed class NullScope : IDisposable
        {
            private NullScope() { }

            /// <summary>
            /// One shared instance, created on first use; disposing it does nothing.
            /// </summary>
            public static NullScope Instance => _lazyInstance.Value;

            public void Dispose() { }

            private static readonly Lazy<NullScope> _lazyInstance = new Lazy<NullScope>(() => new NullScope());
        }
    }
}
