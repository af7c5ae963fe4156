using log4net.Appender;
using log4net.Core;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CytaLin.Models.Logger.Helper;

namespace CytaLin.Models.Logger.Appender
{
    public class Log4NetQueueAppender : AppenderSkeleton
    {
        #region Override for AppenderSkeleton

        /// <summary>
        /// Gets or sets the <see cref="LoggingEvent.Fix">fields</see> that will be fixed in the event
        /// </summary>
        /// <value>
        /// The event <see cref="LoggingEvent.Fix">fields</see> that will be fixed before the event is handed 
        /// over to the appender.
        /// </value>
        /// <remarks>
        /// <para>
        /// This set of <see cref="LoggingEvent.Fix">fields</see> are fixed in the event when it is passed to 
        /// the <see cref="AppenderSkeleton.DoAppend(LoggingEvent)"/> method.
        /// </para>
        /// <para>
        /// By default all fields are fixed on each call to <see cref="AppenderSkeleton.DoAppend(LoggingEvent)"/>.
        /// </para>
        /// </remarks>
        public virtual FixFlags Fix
        {
            get { return m_fixFlags; }
            set { m_fixFlags = value; }
        }

        // A fix up mask defined by the derived class
        protected FixFlags m_fixFlags = FixFlags.All;

        #endregion

        #region Appender

        /// <summary>
        /// Thread-safe fixed-size queue of the buffered logging events
        /// </summary>
        protected FixedSizeQueue<LoggingEvent> _loggingEventsQueue;

        public Log4NetQueueAppender(int limit = 50)
        {
            _loggingEventsQueue = new FixedSizeQueue<LoggingEvent>(limit);
        }

        /// <summary>
        /// Gets the buffered log entries.
        /// </summary>
        /// <returns>The buffered log items.</returns>
        public virtual LoggingEvent[] GetBufferedItems()
        {
            // A snapshot copy: later events are not seen by the caller.
            return _loggingEventsQueue.ToArray();
        }

        /// <summary>
        /// Gets the buffered log entries as a string array using the configured layouts.
        /// </summary>
        /// <returns>The buffered items as a string array.</returns>
        public virtual List<string> GetBufferedItemsAsStrings()
        {
            List<string> returnValue = new List<string>();

            LoggingEvent[] loggingEvents = GetBufferedItems();

            foreach (var loggingEvent in loggingEvents)
            {
                using (var stringWriter = new StringWriter())
                {
                    // Layout must be set before the buffer is read, otherwise this throws.
                    Layout.Format(stringWriter, loggingEvent);
                    returnValue.Add(stringWriter.ToString());
                }
            }

            return returnValue;
        }

        #endregion

        #region AppenderSkeleton override methods

        /// <summary>
        /// This method is called by the <see cref="AppenderSkeleton.DoAppend(LoggingEvent)"/> method.
        /// </summary>
        /// <param name="loggingEvent">The event to log.</param>
        /// <remarks>
        /// <para>
        /// This method is called to log a message into this appender.
        /// </para>
        /// </remarks>
        protected override void Append(LoggingEvent loggingEvent)
        {
            // Fixes the event's volatile data, such as thread and message, now, because it is read
            // later from the buffer.
            loggingEvent.Fix = Fix;
            // The buffer keeps only the newest events, up to the limit given at construction.
            _loggingEventsQueue.Enqueue(loggingEvent);
        }

        #endregion
    }
}
