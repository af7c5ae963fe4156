/*
 * Declares the logging contract used across the application: life cycle and lock state, flushing
 * and shutdown, level methods with and without an exception, and access to buffered log items.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CytaLin.Commons.Enumerations;

namespace CytaLin.Commons.Interfaces
{
    /// <summary>
    /// Public logger interface, implemented by <see cref="CytaLin.Log"/>.
    /// </summary>
    public interface ICytaLin
    {
        bool IsInitialized { get; }

        string Target { get; }

        bool IsUnlocked { get; }

        CytaLinStatus Status { get; }

        Task Flush();

        /// <summary>
        /// AbstractApplication calls this in OnExit, right after saving the settings.
        /// </summary>
        void Shutdown();

        void Unlock();

        void Lock();

        void Debug(object message);

        void Debug(object message, Exception exception);

        void Info(object message);

        void Info(object message, Exception exception);

        void Warn(object message);

        void Warn(object message, Exception exception);

        void Error(object message);

        void Error(object message, Exception exception);

        void Fatal(object message);

        void Fatal(object message, Exception exception);

        List<string> FetchBufferedLogItems();
    }
}
