/*
 * A counting semaphore built on Monitor whose capacity can change while threads wait. WaitOne
 * blocks until the free count is positive and then takes one, Release returns one and wakes a
 * waiter, and Resize shifts the free count by the change in capacity.
 */
using System.Threading;

namespace TraceBoard.Core
{
    public class JSemaphore
    {
        private int _currentCount;
        private int _maxAllowedCount;
        private object _sync = new object();
        public JSemaphore(int initialMaxCount)
        {
            this.Resize(initialMaxCount);
        }

        public void Resize(int count)
        {
            lock (_sync)
            {
                if (count < 1) return;
                // Shrinking below what is in use drives the count negative: max 5 with 2 free,
                // resized to 2, leaves -1, so two Releases are needed before any waiter proceeds.
                // The constructor's call turns 0 into count, and counts below 1 are ignored.
                _currentCount += (count - _maxAllowedCount);
                _maxAllowedCount = count;
                Monitor.PulseAll(_sync);
            }
        }

        public int MaxCount { get { return _maxAllowedCount; } }
        public int AvailableCount { get { return _currentCount; } }
        public int UsedCount { get { return _maxAllowedCount - _currentCount; } }

        public void WaitOne()
        {
            lock (_sync)
            {
                while (_currentCount <= 0)
                {
                    Monitor.Wait(_sync);
                }
                _currentCount--;
            }
        }

        public void Release()
        {
            lock (_sync)
            {
                _currentCount++;
                Monitor.Pulse(_sync);
            }
        }
    }
}
