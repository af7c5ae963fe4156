/*
 * Drives log4net for one named logger. Startup attaches three appenders to a repository's root,
 * all sharing one layout: a trace appender, a size-rolling asynchronous file appender, and an
 * in-memory buffer. The log methods filter by the configured level before handing events to
 * log4net. Status moves from NotStarted through Starting and Running to Terminating and
 * Terminated. The log methods throw only when NotStarted or Terminated, and drop messages silently
 * while Starting or Terminating. Lock and Unlock rebuild the whole pipeline with a different file
 * locking model, replaying the settings stored by the last startup.
 */
using AlbeLix.Helper;
using AlbeLix.Models;
using CytaLin.Models.Logger.Appender;
using log4net;
using log4net.Appender;
using log4net.Core;
using log4net.Layout;
using log4net.Repository.Hierarchy;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using CytaLin.Commons.Enumerations;
using CytaLin.Commons.Interfaces;

namespace CytaLin.Logger
{
    internal class Log4Net : IAbLogger
    {
        /// <summary>
        /// Handed to log4net as the stack boundary of each event, so the %class.%method part of the
        /// pattern names the first frame above this type; the Microsoft logger adapter changes it
        /// for the duration of each of its calls.
        /// </summary>
        public Type CallingType { get; set; }

        private string _conversionPattern;
        /// <summary>
        /// These defaults are overwritten only by positive startup values, so a restart keeps
        /// whatever the previous start set.
        /// </summary>
        private string _logFileSize = "1MB";
        private int _numberOfBackups = 5;
        /// <summary>
        /// Also the capacity of the in-memory buffer appender.
        /// </summary>
        private int _bufferedLogItemsCount;
        private ILog _log;
        private string _logFilePath;
        private CytaLinLevel _currentLogLevel;
        private AsyncRollingFileAppender _rollingFileAppender;
        private TraceAppender _traceAppender;
        private Log4NetQueueAppender _queueAppender;
        private CytaLinStatus _status;
        private AppInformation _appInformation;
        /// <summary>
        /// Null until the first startup; Restart replaces it before starting again, and Startup
        /// then reuses it.
        /// </summary>
        private FileAppender.LockingModelBase _lockingModel;
        /// <summary>
        /// This and the following settings are kept only so Restart can call Startup again with the
        /// same arguments.
        /// </summary>
        private object _currentTarget;
        private int _maximumTargetCount;
        private int _maximumTargetSize;
        private bool _isUnlocked;
        private string _loggerName;

        public bool IsUnlocked => _isUnlocked;
        public CytaLinStatus Status => _status;
        /// <summary>
        /// True while Starting, Running or Terminating.
        /// </summary>
        public bool IsInitialized => _status != CytaLinStatus.NotStarted && _status != CytaLinStatus.Terminated;
        public string Target => _logFilePath;

        public void Startup(AppInformation appInformation, CytaLinLevel cytaLinLevel = CytaLinLevel.Info, object target = null,
            int bufferedLogItemsCount = 50, int maximumTargetCount = -1, int maximumTargetSize = -1, string loggerName = "Log4Net")
        {
            // A call while Starting, Running or Terminating is ignored, together with every
            // argument it passes.
            if (_status != CytaLinStatus.NotStarted && _status != CytaLinStatus.Terminated)
                return;

            _isUnlocked = false;
            _status = CytaLinStatus.Starting;
            // The first start locks the file exclusively; a restart keeps the model Restart stored.
            StartupInternal(appInformation, _lockingModel ?? new FileAppender.ExclusiveLock(), cytaLinLevel, target, bufferedLogItemsCount, maximumTargetCount, maximumTargetSize, loggerName);
        }

        private void StartupInternal(AppInformation appInformation, FileAppender.LockingModelBase lockingModel, CytaLinLevel cytaLinLevel = CytaLinLevel.Info, object target = null,
            int bufferedLogItemsCount = 50, int maximumTargetCount = -1, int maximumTargetSize = -1, string loggerName = "Log4Net")
        {
            _currentLogLevel = cytaLinLevel;
            _bufferedLogItemsCount = bufferedLogItemsCount;
            _appInformation = appInformation;
            // For example, 10 gives "10MB", while 0 or -1 keeps the current value ("1MB" on a
            // first start).
            _logFileSize = maximumTargetSize > 0 ? $"{maximumTargetSize}MB" : _logFileSize;
            _numberOfBackups = maximumTargetCount > 0 ? maximumTargetCount : _numberOfBackups;
            _lockingModel = lockingModel;
            _maximumTargetCount = maximumTargetCount;
            _maximumTargetSize = maximumTargetSize;
            _currentTarget = target;
            _loggerName = loggerName;

            // An explicit target replaces the AppData path; the directory check below applies only
            // to the AppData case.
            if (target != null)
            {
                _logFilePath = target as string;
            }
            else
            {
                string logFileDirectoryPath = ApplicationPathHelper.GetApplicationLocalAppDataPath(appInformation);
                if (!Directory.Exists(logFileDirectoryPath))
                {
                    // Going back to NotStarted lets a later Startup try again, because Startup
                    // only proceeds from NotStarted or Terminated.
                    _status = CytaLinStatus.NotStarted;
                    throw new DirectoryNotFoundException(logFileDirectoryPath);
                }

                _logFilePath = Path.Combine(logFileDirectoryPath, "logfile.log");
            }

            Hierarchy rep;

            // Creating a repository that already exists throws in log4net, so a named logger that
            // is started again reuses its repository.
            if(loggerName == Log.DEFAULT_LOGGER_NAME)
            {
                // 1) container for multiple loggers
                rep = (Hierarchy) LogManager.GetRepository();
            }
            else if (LoggerManager.RepositorySelector.ExistsRepository(loggerName))
            {
                rep = (Hierarchy)LogManager.GetRepository(loggerName);
            }
            else
            {
                // Creating the repository only when none exists lets a named logger be started
                // again after Shutdown.
                rep = (Hierarchy)LogManager.CreateRepository(loggerName, typeof(Hierarchy));
            }
            
            // 2) every appender that it accessts
            _conversionPattern = "%date  [%-5level] [Thread: %thread] (%class.%method) - %message%newline";

            // 3) layout of each appender
            PatternLayout consoleLayout = new PatternLayout();
            // The same layout object formats all three appenders, so file, trace and buffer lines
            // look alike.
            consoleLayout.ConversionPattern = _conversionPattern;
            consoleLayout.ActivateOptions();

            _rollingFileAppender = new AsyncRollingFileAppender
            {
                AppendToFile = true,
                File = _logFilePath,
                Layout = consoleLayout,
                MaxSizeRollBackups = _numberOfBackups,
                MaximumFileSize = _logFileSize,
                RollingStyle = RollingFileAppender.RollingMode.Size,
                StaticLogFileName = true
            };
            // PreserveLogFileNameExtension and LockingModel are set before ActivateOptions, which
            // opens the file with them.
            _rollingFileAppender.PreserveLogFileNameExtension = true;
            _rollingFileAppender.LockingModel = _lockingModel;
            _rollingFileAppender.ActivateOptions();

            _traceAppender = new TraceAppender
            {
                Layout = consoleLayout
            };

            // Keeps only the latest bufferedLogItemsCount events, which FetchBufferedLogItems
            // formats on demand.
            _queueAppender = new Log4NetQueueAppender(_bufferedLogItemsCount) { Layout = consoleLayout };
            
            // 4) tell it which appender to use
            rep.Root.AddAppender(_traceAppender);
            rep.Root.AddAppender(_rollingFileAppender);
            rep.Root.AddAppender(_queueAppender);

            // 5) tell it which log level it should ad to the log file
            rep.Root.Level = Level.All;

            // With the root at Level.All, log4net accepts every event; level filtering happens
            // only in the Debug to Fatal methods below.
            rep.Configured = true;

            // 6) get a logger from it and use it
            _log = LogManager.GetLogger(rep.Name, loggerName);

            // Set last, so log calls made while the appenders are still being built return without
            // writing.
            _status = CytaLinStatus.Running;
        }

        public async Task Flush()
        {
            // Completes once the async appender's queue is empty; the events may still be in its
            // writer at that point.
            await _rollingFileAppender.Flush();
        }

        public void Shutdown()
        {
            // While Terminating, log calls neither throw nor write, so messages sent during
            // shutdown are dropped.
            _status = CytaLinStatus.Terminating;

            //Cleanup existing loggers
            var rep = (Hierarchy)LogManager.GetRepository();

            // This acts on the default repository's root.
            rep.Root.RemoveAllAppenders();

            if (_rollingFileAppender != null)
            {
                // Close runs the appender's OnClose, which waits for the pending queue to drain
                // before the file is released.
                _rollingFileAppender.Close();
                _rollingFileAppender = null;
            }

            if (_queueAppender != null)
            {
                _queueAppender.Close();
                _queueAppender = null;
            }

            LogManager.Shutdown();

            _status = CytaLinStatus.Terminated;
        }

        public void Unlock()
        {
            // log4net's MinimalLock holds the file only while writing an event, so other processes
            // can open it between writes.
            Restart(new FileAppender.MinimalLock());
            // The flag changes even when Restart returns early because the logger is not running.
            _isUnlocked = true;
        }

        public void Lock()
        {
            Restart(new FileAppender.ExclusiveLock());
            _isUnlocked = false;
        }

        private void Restart(FileAppender.LockingModelBase lockingModel)
        {
            // Only a Running logger is restarted; otherwise the locking model stays as it was.
            if (!IsLoggerRunning())
            {
                return;
            }

            // Must come first, since Startup does nothing unless the status is NotStarted or
            // Terminated. The restart builds new appenders, so the in-memory buffer starts out
            // empty again.
            Shutdown();

            // Startup opens the file again with this locking model.
            _lockingModel = lockingModel;

            // A restarted logger keeps its repository and name.
            Startup(_appInformation, _currentLogLevel, _currentTarget, _bufferedLogItemsCount, _maximumTargetCount, _maximumTargetSize, _loggerName);
        }

        public List<string> FetchBufferedLogItems()
        {
            var returnValue = new List<string>();

            // After Shutdown the buffer appender is null, and the result is an empty list.
            if (_queueAppender != null)
            {
                // Items are returned oldest first, already formatted with the shared layout.
                returnValue = _queueAppender.GetBufferedItemsAsStrings();
            }

            return returnValue;
        }

        public void Debug(object message)
        {
            // The check is repeated in the two-argument overload this delegates to, so both paths
            // behave the same.
            ThrowExceptionIfNotInitialized();

            if (!IsLoggerRunning())
                return;

            Debug(message, null);
        }

        public void Debug(object message, Exception exception)
        {
            ThrowExceptionIfNotInitialized();

            if (!IsLoggerRunning())
                return;

            // Relies on the CytaLinLevel enum order: the event is written when the configured
            // value is not greater than Debug's.
            if (_currentLogLevel <= CytaLinLevel.Debug)
                _log.Logger.Log(CallingType, Level.Debug, message, exception);
        }

        public void Debug(Func<object> message, Exception exception = null)
        {
            ThrowExceptionIfNotInitialized();

            if (!IsLoggerRunning())
                return;

            // The delegate runs only when the level passes, so expensive messages cost nothing
            // otherwise; a null delegate logs a null message.
            if (_currentLogLevel <= CytaLinLevel.Debug)
                _log.Logger.Log(CallingType, Level.Debug, message?.Invoke(), exception);
        }

        public void Info(object message)
        {
            ThrowExceptionIfNotInitialized();

            if (!IsLoggerRunning())
                return;

            Info(message, null);
        }

        public void Info(object message, Exception exception)
        {
            ThrowExceptionIfNotInitialized();

            if (!IsLoggerRunning())
                return;

            if (_currentLogLevel <= CytaLinLevel.Info)
                _log.Logger.Log(CallingType, Level.Info, message, exception);
        }

        public void Warn(object message)
        {
            ThrowExceptionIfNotInitialized();

            if (!IsLoggerRunning())
                return;

            Warn(message, null);
        }

        public void Warn(object message, Exception exception)
        {
            ThrowExceptionIfNotInitialized();

            if (!IsLoggerRunning())
                return;

            if (_currentLogLevel <= CytaLinLevel.Warn)
                _log.Logger.Log(CallingType, Level.Warn, message, exception);
        }

        public void Error(object message)
        {
            ThrowExceptionIfNotInitialized();

            if (!IsLoggerRunning())
                return;

            Error(message, null);
        }

        public void Error(object message, Exception exception)
        {
            ThrowExceptionIfNotInitialized();

            if (!IsLoggerRunning())
                return;

            if (_currentLogLevel <= CytaLinLevel.Error)
                _log.Logger.Log(CallingType, Level.Error, message, exception);
        }

        public void Fatal(object message)
        {
            ThrowExceptionIfNotInitialized();

            if (!IsLoggerRunning())
                return;

            Fatal(message, null);
        }

        public void Fatal(object message, Exception exception)
        {
            ThrowExceptionIfNotInitialized();

            if (!IsLoggerRunning())
                return;

            if (_currentLogLevel <= CytaLinLevel.Fatal)
                _log.Logger.Log(CallingType, Level.Fatal, message, exception);
        }

        private void ThrowExceptionIfNotInitialized()
        {
            // Starting and Terminating do not throw here; the running check after it drops those
            // calls instead.
            if (_status == CytaLinStatus.Terminated || _status == CytaLinStatus.NotStarted)
                throw new InvalidOperationException("Logger is not running.");
        }

        public bool IsLoggerRunning()
        {
            // Public on the class, though IAbLogger does not declare it.
            return _status == CytaLinStatus.Running;
        }
    }
}
