using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace TraceBoard.Models.CloudProxy.Cache
{
    class LimitedConcurrencyLevelTaskScheduler : TaskScheduler, IDisposable
    {
        /// <summary>
        /// Whether the current thread is processing work items.
        /// </summary>
        [ThreadStatic]
        private static bool _currentThreadIsProcessingItems;
        /// <summary>
        /// The list of tasks to be executed.
        /// </summary>
        private readonly LinkedList<Task> _tasks = new LinkedList<Task>(); // protected by lock(_tasks)
        /// <summary>
        /// The maximum concurrency level allowed by this scheduler.
        /// </summary>
        private readonly int _maxDegreeOfParallelism;
        /// <summary>
        /// Number of delegates currently queued or running.
        /// </summary>
        private int _delegatesQueuedOrRunning = 0;

        public LimitedConcurrencyLevelTaskScheduler(int maxDegreeOfParallelism)
        {
            if (maxDegreeOfParallelism < 1)
            {
                throw new ArgumentOutOfRangeException("maxDegreeOfParallelism");
            }

            this._maxDegreeOfParallelism = maxDegreeOfParallelism;
        }

        #region Task Scheduler 抽象类函数
        /// <summary>   Gets the tasks currently scheduled to this scheduler. </summary>
        ///
        /// <returns>   An enumerator that allows for iterating through the scheduled tasks. </returns>
        protected override IEnumerable<Task> GetScheduledTasks()
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.TryEnter(this._tasks, ref lockTaken);

                if (lockTaken)
                {
                    return this._tasks.ToArray();
                }
                else
                {
                    throw new System.NotSupportedException();
                }
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this._tasks);
                }
            }
        }

        /// <summary>   Queues a task to the scheduler. </summary>
        ///
        /// <param name="task"> The task to be queued. </param>
        protected override void QueueTask(Task task)
        {
            // add the task to the list of tasks to be processed.  
            // If there aren't enough delegates currently queued or running to process tasks, schedule another.
            lock (this._tasks)
            {
                this._tasks.AddLast(task);

                if (this._delegatesQueuedOrRunning < this._maxDegreeOfParallelism)
                {
                    ++this._delegatesQueuedOrRunning;

                    this.NotifyThreadPoolOfPendingWork();
                }
            }
        }


        /// <summary>
        /// Attempts to execute the provided <see cref="T:System.Threading.Tasks.Task"/> 
        /// inline on the current thread.
        /// </summary>
        /// <param name="task">
        /// A <see cref="T:System.Threading.Tasks.Task"/> object to be executed.
        /// </param>
        /// <param name="taskWasPreviouslyQueued">
        /// Whether the task may have been previously queued to this scheduler.
        /// </param>
        /// <returns>
        /// True if the task was executed inline; otherwise false.
        /// </returns>
        protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
        {
            // If this thread isn't already processing a task, we don't support inlining
            if (!_currentThreadIsProcessingItems)
            {
                return false;
            }

            // If the task was previously queued, remove it from the queue
            if (taskWasPreviouslyQueued)
            {
                this.TryDequeue(task);
            }

            // Try to run the task.
            return this.TryExecuteTask(task);
        }

        /// <summary>
        /// Attempts to remove a previously scheduled task from the scheduler.
        /// </summary>
        /// <remarks>
        /// This method is called when an attempt is made by the <see cref="T:System.Threading.Tasks.TaskFactory"/> to
        /// remove a previously scheduled task from the scheduler.
        /// 
        /// If this method returns True, the <see cref="T:System.Threading.Tasks.Task"/> will not be executed by the
        /// scheduler, and the scheduler may assume that execution of the task has been permanently prevented.
        /// Otherwise, the scheduler must ensure that the task is executed exactly once.
        /// </remarks>
        /// <param name="task">
        /// The <see cref="T:System.Threading.Tasks.Task"/> object to be removed.
        /// </param>
        /// <returns>
        ///  A Boolean denoting whether or not the task has previously been processed. If this method returns True, then
        ///  the <paramref name="task"/> was successfully removed and is guaranteed to not be executed; if it returns
        ///  False, it will eventually be executed.
        /// </returns>
        /// <exception cref="T:System.ArgumentNullException">
        /// The <paramref name="task"/> argument is null.
        /// </exception>
        protected sealed override bool TryDequeue(Task task)
        {
            lock (this._tasks)
            {
                return this._tasks.Remove(task);
            }
        }

        /// <summary>
        /// Indicates the maximum concurrency level this
        /// <see cref="T:System.Threading.Tasks.TaskScheduler"/> is able to support.
        /// </summary>
        /// <value>
        /// Gets an indication of the maximum concurrency level this <see cref="T:System.Threading.Tasks.TaskScheduler"/>
        /// is able to support.
        /// </value>
        public sealed override int MaximumConcurrencyLevel
        {
            get
            {
                return this._maxDegreeOfParallelism;
            }
        }
        #endregion

        /// <summary>   Releases all resources used by this. </summary>
        public void Dispose() { }

        #region Private functions
        /// <summary>   Notifies pool of pending work. </summary>
        private void NotifyThreadPoolOfPendingWork()
        {
            ThreadPool.UnsafeQueueUserWorkItem(_ =>
            {
                // Note that the current thread is now processing work items.  
                // This is necessary to enable inlining of tasks into this thread.
                _currentThreadIsProcessingItems = true;
                try
                {
                    // Process all available items in the queue.
                    while (true)
                    {
                        Task item;
                        lock (this._tasks)
                        {
                            // When there are no more items to be processed,
                            // note that we're done processing, and get out.
                            if (this._tasks.Count == 0)
                            {
                                --this._delegatesQueuedOrRunning;
                                break;
                            }

                            // Get the next item from the queue
                            item = this._tasks.First.Value;
                            this._tasks.RemoveFirst();
                        }

                        // Execute the task we pulled out of the queue
                        base.TryExecuteTask(item);
                    }
                }
                // We're done processing items on the current thread
                finally { _currentThreadIsProcessingItems = false; }
            }, null);
        }
        #endregion
    }
}
