/*
 * Runs actions one at a time on a single background thread, through a queue the program shares.
 * The thread starts with the first job added and takes jobs in the order they were queued.
 * Stopping marks the queue complete, so the thread's loop ends once the queue is empty, either
 * after the pending jobs or after dropping them. Adding and stopping take the same lock.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using Pro.Common.Logging;

namespace Pro.Common.Background
{
    /// <summary>The background job queue the program shares, run by one worker thread.</summary>
    public static class SharedWorkerPool
    {
        public static JobQueue Queue { get; } = new JobQueue();

        /// <summary>Runs the jobs already queued, then stops the worker.</summary>
        public static void ShutdownWorkers() => Queue.Stop(runPending: true);

        /// <summary>Stops the worker, dropping the jobs not started.</summary>
        public static void AbortWorkers() => Queue.Stop(runPending: false);
    }

    public class JobQueue
    {
        private readonly BlockingCollection<Action> _jobs = new BlockingCollection<Action>();
        private Thread _worker;

        public void AddJob(Action job)
        {
            lock (_jobs)
            {
                // After a stop, new jobs are dropped without notice.
                if (_jobs.IsAddingCompleted)
                {
                    return;
                }
                _jobs.Add(job);
                if (_worker == null)
                {
                    // A background thread, so it does not keep the process alive by itself.
                    _worker = new Thread(Work) { IsBackground = true, Name = "SharedWorker" };
                    _worker.Start();
                }
            }
        }

        internal void Stop(bool runPending)
        {
            lock (_jobs)
            {
                _jobs.CompleteAdding();
                if (!runPending)
                {
                    while (_jobs.TryTake(out _)) { }
                }
            }
            // Waits outside the lock, at most ten seconds; the worker is null only when no job was
            // ever queued.
            _worker?.Join(TimeSpan.FromSeconds(10));
        }

        private void Work()
        {
            foreach (var job in _jobs.GetConsumingEnumerable())
            {
                try
                {
                    job();
                }
                catch (Exception ex)
                {
                    // A failing job is logged and the next one still runs.
                    Log.Error(ex);
                }
            }
        }
    }
}
