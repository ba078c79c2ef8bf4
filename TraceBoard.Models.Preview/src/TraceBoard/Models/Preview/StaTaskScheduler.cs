/*
 * Runs tasks on a fixed number of threads in a single-threaded apartment, which the page-to-image
 * conversion needs. Each thread takes queued tasks in order until the scheduler is disposed.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace TraceBoard.Models.Preview
{
    public sealed class StaTaskScheduler : TaskScheduler, IDisposable
    {
        private readonly BlockingCollection<Task> _tasks = new BlockingCollection<Task>();
        private readonly List<Thread> _threads;

        public StaTaskScheduler(int numberOfThreads)
        {
            if (numberOfThreads < 1) throw new ArgumentOutOfRangeException("numberOfThreads");
            _threads = Enumerable.Range(0, numberOfThreads).Select(i =>
            {
                var thread = new Thread(() =>
                {
                    foreach (Task task in _tasks.GetConsumingEnumerable())
                    {
                        TryExecuteTask(task);
                    }
                });
                thread.IsBackground = true;
                thread.SetApartmentState(ApartmentState.STA);
                return thread;
            }).ToList();
            _threads.ForEach(t => t.Start());
        }

        public override int MaximumConcurrencyLevel
        {
            get { return _threads.Count; }
        }

        protected override void QueueTask(Task task)
        {
            _tasks.Add(task);
        }

        protected override IEnumerable<Task> GetScheduledTasks()
        {
            return _tasks.ToArray();
        }

        protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
        {
            return Thread.CurrentThread.GetApartmentState() == ApartmentState.STA && TryExecuteTask(task);
        }

        public void Dispose()
        {
            _tasks.CompleteAdding();
            foreach (Thread thread in _threads)
            {
                thread.Join();
            }
            _tasks.Dispose();
        }
    }
}
