using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AlbeLix.Models;
using CytaLin.Commons.Enumerations;

namespace CytaLin.Commons.Interfaces
{
    /// <summary>
    /// Logger interface
    /// </summary>
    internal interface IAbLogger
    {
        /// <summary>
        /// The log file path, or null when a non-string target was given.
        /// </summary>
        string Target { get; }

        /// <summary>
        /// Used by log4net to determine log file origin
        /// Set to the public API class (e.g: <c>CytaLin.Log</c>) when it forwards a log call to the logger!
        /// </summary>
        Type CallingType { get; set; }

        CytaLinStatus Status { get; }

        bool IsUnlocked { get; }

        bool IsInitialized { get; }

        /// <summary>
        /// Startup the logger
        /// </summary>
        /// <param name="appInformation"></param>
        /// <param name="cytaLinLevel"></param>
        /// <param name="target">
        /// <c>null</c>: output to the specified log file in AppData (default)<br/>
        /// <c>string</c>: output to a file at the specified path<br/>
        /// The log file in AppData is named "logfile.log"
        /// </param>
        /// <param name="bufferedLogItemsCount"></param>
        /// <param name="maximumTargetCount"></param>
        /// <param name="maximumTargetSize"></param>
        /// <param name="loggerName"></param>
        void Startup(AppInformation appInformation, CytaLinLevel cytaLinLevel = CytaLinLevel.Info, object target = null,
            int bufferedLogItemsCount = 50, int maximumTargetCount = -1, int maximumTargetSize = -1, string loggerName = "Log4Net");

        /// <summary>
        /// Shutdown the logger
        /// </summary>
        void Shutdown();

        /// <summary>
        /// Unlocks the target file, so that it can be accessed freely
        /// </summary>
        void Unlock();

        /// <summary>
        /// Locks the target file for this process
        /// </summary>
        void Lock();

        /// <summary>
        /// Returns the newest buffered lines formatted with the layout; an empty list when there is
        /// no buffer.
        /// </summary>
        List<string> FetchBufferedLogItems();

        /// <summary>
        /// Log a debug message (=Testing/Debugging)
        /// </summary>
        /// <param name="message"></param>
        void Debug(object message);

        /// <summary>
        /// Log a debug message (=Testing/Debugging)
        /// </summary>
        /// <param name="message"></param>
        /// <param name="exception"></param>
        void Debug(object message, Exception exception);

        /// <summary>
        /// Log a debug message (=Testing/Debugging)
        /// </summary>
        /// <param name="message"></param>
        /// <param name="exception"></param>
        void Debug(Func<object> message, Exception exception = null);

        /// <summary>
        /// Log a info message (= Some general information)
        /// </summary>
        /// <param name="message"></param>
        void Info(object message);

        /// <summary>
        /// Log a info message (= Some general information)
        /// </summary>
        /// <param name="message"></param>
        /// <param name="exception"></param>
        void Info(object message, Exception exception);

        /// <summary>
        /// Log a warning message (= Something unexpected / Not critical)
        /// </summary>
        /// <param name="message"></param>
        void Warn(object message);

        /// <summary>
        /// Log a warning message (= Something unexpected / Not critical)
        /// </summary>
        /// <param name="message"></param>
        /// <param name="exception"></param>
        void Warn(object message, Exception exception);

        /// <summary>
        /// Log an error (= Something unexpected / Must be intercepted
        /// </summary>
        /// <param name="message"></param>
        void Error(object message);

        /// <summary>
        /// Log an error (= Something unexpected / Must be intercepted
        /// </summary>
        /// <param name="message"></param>
        /// <param name="exception"></param>
        void Error(object message, Exception exception);

        /// <summary>
        /// Log a fatal error (= The app must be stopped, data may be lost)
        /// </summary>
        /// <param name="message"></param>
        void Fatal(object message);

        /// <summary>
        /// Log a fatal error (= The app must be stopped, data may be lost)
        /// </summary>
        /// <param name="message"></param>
        /// <param name="exception"></param>
        void Fatal(object message, Exception exception);

        /// <summary>
        /// Completes when the background file writer's queue is empty.
        /// </summary>
        Task Flush();
    }
}
