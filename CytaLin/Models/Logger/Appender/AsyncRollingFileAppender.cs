using log4net.Appender;
using log4net.Core;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace CytaLin.Models.Logger.Appender
{
    /// <summary>
    /// Writes asynchronously log events to a log file.
    /// Keeps a number backup files after the log file has reached a given size.
    /// </summary>
    class AsyncRollingFileAppender : RollingFileAppender
    {
        private Queue<LoggingEvent> _pendingTasks;
        private readonly object _lockObject = new object();
        private readonly ManualResetEvent _manualResetEvent;
        private bool _onClosing;
        private Task _loggingTask;

        public AsyncRollingFileAppender()
        {
            _pendingTasks = new Queue<LoggingEvent>();
            _manualResetEvent = new ManualResetEvent(false);
            // The background writer starts in the constructor, before ActivateOptions opens the
            // file.
            Start();
        }

        public Task Flush()
        {
            return Task.Run(FlushQueue);
        }

        protected override void Append(LoggingEvent[] loggingEvents)
        {
            foreach (var loggingEvent in loggingEvents)
            {
                Append(loggingEvent);
            }
        }

        protected override void Append(LoggingEvent loggingEvent)
        {
            if (FilterEvent(loggingEvent))
            {
                Enqueue(loggingEvent);
            }
        }

        /// <summary>
        /// closingAppend causes the appender to append filled buffer to a file 
        /// before the current appender closing.
        /// </summary>
        protected override void OnClose()
        {
            // Waits for the queue to drain, so Close returns only once the file is closed.
            Flush().Wait();
            _onClosing = true;
            // Waits up to 10 seconds for the writer loop to stop, then closes anyway.
            _manualResetEvent.WaitOne(System.TimeSpan.FromSeconds(10));
            base.OnClose();
        }

        private void FlushQueue()
        {
            // Polls every 10 ms until the writer has taken every pending event.
            while (_pendingTasks.Count > 0)
            {
                Thread.Sleep(10);
            }
        }

        private void Start()
        {
            if (!_onClosing)
            {
                _loggingTask = GetLogMessagesThread();
                _loggingTask.Start();
            }
        }

        private Task GetLogMessagesThread()
        {
            return new Task(LogMessages);
        }

        private void LogMessages()
        {
            // Any events still queued when _onClosing is set are not written.
            while (!_onClosing)
            {
                LoggingEvent loggingEvent;
                while (!DeQueue(out loggingEvent))
                {
                    // Polls every 10 ms when idle instead of blocking on a signal.
                    Thread.Sleep(10);

                    if (_onClosing)
                    {
                        break;
                    }
                }

                if (loggingEvent != null)
                {
                    // Calls the synchronous base Append from the writer thread, so file writes
                    // leave the logging caller's thread.
                    base.Append(loggingEvent);
                }
            }

            _manualResetEvent.Set();
        }

        private void Enqueue(LoggingEvent loggingEvent)
        {
            lock (_lockObject)
            {
                _pendingTasks.Enqueue(loggingEvent);
            }
        }

        private bool DeQueue(out LoggingEvent loggingEvent)
        {
            lock (_lockObject)
            {
                if (_pendingTasks.Count > 0)
                {
                    loggingEvent = _pendingTasks.Dequeue();
                    return true;
                }

                loggingEvent = null;
                return false;
            }
        }
    }
}
