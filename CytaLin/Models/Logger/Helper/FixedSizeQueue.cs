using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace CytaLin.Models.Logger.Helper
{
    /// <summary>
    /// Keeps the newest Limit items; older ones are dropped in FIFO order on Enqueue.
    /// </summary>
    public class FixedSizeQueue<T> : IReadOnlyCollection<T>
    {
        private int _count;
        public int Limit { get; private set; }

        private ConcurrentQueue<T> _queue = new ConcurrentQueue<T>();

        public FixedSizeQueue(int limit)
        {
            Limit = limit;
        }

        public void Enqueue(T obj)
        {
            _queue.Enqueue(obj);
            // The count goes up before trimming, so it can be above Limit for a moment.
            Interlocked.Increment(ref _count);

            // Calculate the number of items to be removed by this thread in a thread safe manner
            int currentCount;
            int finalCount;

            do
            {
                currentCount = _count;
                // For example Limit 50 and count 52 gives a final count of 50, and this thread
                // removes 2 items.
                finalCount = Math.Min(currentCount, Limit);
            } while (currentCount != Interlocked.CompareExchange(ref _count, finalCount, currentCount));

            // Dequeue only the requested number of items - this makes sure that
            // if multiple threads are dequeuing they don't remove too many items from the collection
            T overflow;
            while (currentCount > finalCount && _queue.TryDequeue(out overflow))
                currentCount--;
        }

        /// <summary>
        /// Can differ for a moment from the number of items enumerated while Enqueue runs on
        /// another thread.
        /// </summary>
        public int Count { get { return _count; } }

        public IEnumerator<T> GetEnumerator()
        {
            // Enumerates a moment-in-time snapshot of the ConcurrentQueue, so concurrent enqueues
            // do not throw.
            return _queue.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _queue.GetEnumerator();
        }
    }
}
