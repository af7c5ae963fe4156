using AlbeLix.Helper;
using AlbeLix.Models;
using CytaLin.Commons.Enumerations;
using CytaLin.Commons.Interfaces;
using CytaLin.Logger;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

namespace CytaLin
{
    /// <summary>
    /// Logging component
    /// It is bases on the log4net framework
    /// </summary>
    public sealed class Log : ICytaLin
    {
        /// <summary>
        /// Compared against the logger name in Log4Net startup: only this name reuses the default
        /// log4net repository, any other name creates a new repository.
        /// </summary>
        public const string DEFAULT_LOGGER_NAME = "Log4Net";

        /// <summary>
        /// The concrete logger implementation
        /// </summary>
        private readonly IAbLogger _logger;
        /// <summary>
        /// May be null when a target is given; LogAppInformation then logs only the version line.
        /// </summary>
        private readonly AppInformation _appInformation;
        private readonly string _loggerName;
        private readonly CytaLinLevel _currentLogLevel;

        /// <summary>
        /// These properties return neutral values while _logger is null instead of throwing, so
        /// they may be read at any time.
        /// </summary>
        public bool IsInitialized => _logger != null && _logger.IsInitialized;
        public string Target => _logger == null ? string.Empty : _logger.Target;
        public bool IsUnlocked => _logger != null && _logger.IsUnlocked;
        public CytaLinStatus Status => _logger == null ? CytaLinStatus.NotStarted : _logger.Status;

        /// <summary>
        /// Initializes the logger
        /// </summary>
        /// <param name="appInformation">Needed for error handling</param>
        /// <param name="torteTroVersion"></param>
        /// <param name="cytaLinLevel">Current log level. Messages with a lower priority will be ignored</param>
        /// <param name="target">
        /// <c>null</c>: output to the specified log file in AppData (default)<br/>
        /// <c>string</c>: output to a file at the specified path<br/>
        /// The log file in AppData is named "logfile.log"
        /// </param>
        /// <param name="bufferedLogItemsCount"></param>
        /// <param name="maximumTargetCount"></param>
        /// <param name="maximumTargetSize"></param>
        /// <param name="loggerName"></param>
        /// <param name="logSystemInformation"></param>
        /// <param name="logAppInformation"></param>
        /// <exception cref="ArgumentException">Either parameter <paramref name="appInformation"/> or (exclusive) <paramref name="target"/> is required</exception>
        public Log(AppInformation appInformation, string torteTroVersion, CytaLinLevel cytaLinLevel = CytaLinLevel.Info, object target = null,
            int bufferedLogItemsCount = 50, int maximumTargetCount = -1, int maximumTargetSize = -1,
            string loggerName = DEFAULT_LOGGER_NAME, bool logSystemInformation = true, bool logAppInformation = true)
        {
            // The logger is created and given its calling type before the argument check, so the
            // check must stay ahead of Startup to stop a half-started logger.
            _logger = new Log4Net();
            // log4net takes the caller location from this type, so the %class.%method pattern
            // shows the code that called Log, not Log itself.
            _logger.CallingType = typeof(Log);
            _currentLogLevel = cytaLinLevel;

            // At least one is needed: without a target the log file directory is derived from
            // appInformation.
            if (appInformation == null && target == null)
            {
                throw new ArgumentException($"Either {nameof(_appInformation)} or {nameof(target)} must be set to a value.");
            }

            _appInformation = appInformation;
            _loggerName = loggerName;

            // Startup can throw DirectoryNotFoundException when the AppData directory is missing;
            // the constructor does not catch it.
            _logger.Startup(appInformation, cytaLinLevel, target, bufferedLogItemsCount, maximumTargetCount,
                maximumTargetSize, _loggerName);

            // Both startup dumps run after Startup, because the logging methods throw while the
            // status is NotStarted.
            if (logSystemInformation)
            {
                LogSystemInformation();
            }

            if (logAppInformation)
            {
                LogAppInformation(torteTroVersion);
            }
        }

        public Task Flush()
        {
            return _logger.Flush();
        }

        public void Shutdown()
        {
            // Logged before the shutdown, because afterwards the status is Terminated and logging
            // throws.
            Info($"Shutting down logger '{_loggerName}'");

            _logger.Shutdown();
        }

        public void Unlock()
        {
            _logger.Unlock();
        }

        public void Lock()
        {
            _logger.Lock();
        }

        /// <summary>
        /// Every logging method swallows logger failures so logging cannot crash the app; under a
        /// debugger they are rethrown to make them visible.
        /// </summary>
        public void Debug(object message)
        {
            try
            {
                _logger.Debug(message);
            }
            catch
            {
                if (Debugger.IsAttached)
                    throw;
            }
        }

        public void Debug(object message, Exception exception)
        {
            try
            {
                _logger.Debug(message, exception);
            }
            catch
            {
                if (Debugger.IsAttached)
                    throw;
            }
        }

        public void Info(object message)
        {
            try
            {
                _logger.Info(message);
            }
            catch
            {
                if (Debugger.IsAttached)
                    throw;
            }
        }

        public void Info(object message, Exception exception)
        {
            try
            {
                _logger.Info(message, exception);
            }
            catch
            {
                if (Debugger.IsAttached)
                    throw;
            }
        }

        public void Warn(object message)
        {
            try
            {
                _logger.Warn(message);
            }
            catch
            {
                if (Debugger.IsAttached)
                    throw;
            }
        }

        public void Warn(object message, Exception exception)
        {
            try
            {
                _logger.Warn(message, exception);
            }
            catch
            {
                if (Debugger.IsAttached)
                    throw;
            }
        }

        public void Error(object message)
        {
            try
            {
                _logger.Error(message);
            }
            catch
            {
                if (Debugger.IsAttached)
                    throw;
            }
        }

        public void Error(object message, Exception exception)
        {
            try
            {
                _logger.Error(message, exception);
            }
            catch
            {
                if (Debugger.IsAttached)
                    throw;
            }
        }

        public void Fatal(object message)
        {
            try
            {
                _logger.Fatal(message);
            }
            catch
            {
                if (Debugger.IsAttached)
                    throw;
            }
        }

        public void Fatal(object message, Exception exception)
        {
            try
            {
                _logger.Fatal(message, exception);
            }
            catch
            {
                if (Debugger.IsAttached)
                    throw;
            }
        }

        /// <summary>
        /// Each part of the dump is caught separately, so a failure to read the user name still
        /// lets the platform lines be written.
        /// </summary>
        private void LogSystemInformation()
        {
            try
            {
                #region Log User

                try
                {
                    Info("Logged-In User: " + UserHelper.GetLoggedInUserName(false));
                    Info("Context-User: " + UserHelper.GetUserName(false));
                }
                catch (Exception e)
                {
                    Error("Error while fetching User Information", e);
                }

                #endregion Log User

                Info("Environment.Is64BitOperatingSystem: " + (Environment.Is64BitOperatingSystem ? "True" : "False"));
                Info("Environment.Is64BitProcess: " + (Environment.Is64BitProcess ? "True" : "False"));
                Info(".NET Runtime: " + Environment.Version);
                Info("OS: " + WindowsVersionHelper.VersionString);
            }
            catch (Exception exc)
            {
                // The error is logged through Error, which already swallows failures; the inner
                // catch only rethrows under a debugger.
                try
                {
                    Error(exc);
                }
                catch
                {
                    if (Debugger.IsAttached)
                        throw;
                }
            }
        }

        /// <summary>
        /// Logs the values of all properties in the AppInformation-Instance given at startup.
        /// Note that all properties must be of primitive types!
        /// 
        /// The property names' are concatenated by ".".
        /// 
        /// E.g. a an object <c>o</c> with the properties <c>o.P</c> and <c>o.Q.R</c>
        /// will result in
        /// <c>o.P=someValue</c>
        /// <c>o.Q.R=someOtherValue</c> (R is nested in Q).
        /// </summary>
        private void LogAppInformation(string torteTroVersion)
        {
            if (!string.IsNullOrWhiteSpace(torteTroVersion)) Info("TorteTro-Version: " + torteTroVersion);
            // The version line is written even without appInformation; the property dump needs it.
            if (_appInformation == null) return;

            try
            {
                //Flatten the AppInformation-Hierarchy so that all values are on one level (otherwise nested objects would not be logged at all).
                //Feed it into the logger
                foreach (var s in GetPropertyInfos(_appInformation))
                    Info(s);

                // AdditionalParameters is logged here because GetPropertyInfos skips Dictionary`2
                // properties.
                if (_appInformation.AdditionalParameters != null)
                    foreach (var kv in _appInformation.AdditionalParameters)
                        Info($"AppInformation.AdditionalParameters.{kv.Key}: {kv.Value}");

                Info("Process Name: " + Process.GetCurrentProcess().ProcessName.Trim());
                Info("Current Working Directory: " + Directory.GetCurrentDirectory());
                Info("App Directory: " + ApplicationPathHelper.GetApplicationPath());
                // Skip(1) drops the executable path, which is always the first command-line
                // argument.
                Info("Command-line arguments: " + string.Join(", ", Environment.GetCommandLineArgs().Skip(1).ToArray()));
            }
            catch (Exception exc)
            {
                try
                {
                    Error(exc);
                }
                catch
                {
                    if (Debugger.IsAttached)
                        throw;
                }
            }
        }

        /// <summary>
        /// Gets all properties of all objects referenced by any properties of the given object 'recursively'.
        /// </summary>
        private IEnumerable<string> GetPropertyInfos(object o, string parent = null)
        {
            // A nested property whose value is null has nothing to dump.
            if (o == null) yield break;

            var type = o.GetType();

            var props = type.GetProperties(BindingFlags.Instance | BindingFlags.Public);

            foreach (var prp in props)
            {
                //Call recursively on all types outside the base library
                if (prp.PropertyType.Module != typeof(object).Module)
                {
                    // Only the direct parent type name is passed on, so deeper nesting shows just
                    // the nearest two type names, for example "Q.R.Name: x".
                    foreach (var s in GetPropertyInfos(prp.GetValue(o, null), type.Name))
                        yield return s;
                }
                else
                {
                    //Exclude Generics
                    if (prp.PropertyType.Name.Equals("Dictionary`2") && prp.PropertyType.Namespace.Equals("System.Collections.Generic"))
                    {
                        continue;
                    }

                    //Yield result for all other types
                    var v = prp.GetValue(o, null);
                    // Null values are written as an empty value, for example "AppInformation.Name:
                    // ".
                    var sv = v != null ? v.ToString() : "";
                    var s = type.Name + "." + prp.Name + ": " + sv;
                    if (string.IsNullOrWhiteSpace(parent))
                        yield return s;
                    else
                        yield return parent + "." + s;
                }
            }
        }

        public List<string> FetchBufferedLogItems()
        {
            return _logger.FetchBufferedLogItems();
        }

        public Microsoft.Extensions.Logging.ILogger AsMicrosoftLogger()
        {
            // A new adapter is made on each call; all adapters share the same underlying logger.
            return new MicrosoftLoggerAdapter(_logger, _currentLogLevel);
        }
    }
}
