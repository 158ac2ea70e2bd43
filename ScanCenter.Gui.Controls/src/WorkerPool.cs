/*
 * Runs queued jobs one at a time, in FIFO order, on a single thread-pool thread. QueueWork and the
 * drain loop share the queue and the running_ flag under one lock, so at most one loop drains the
 * queue at any time. CancelQueues empties the queue and bumps Generation; owners compare
 * generations to discard results from jobs that were already running.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Calterel.Gui.Controls
{
    /// <summary>
    /// Background work queue (device pictures of SytatiaImage.SourceURL). CancelQueues drops the
    /// pending jobs, and the results of running ones are discarded by their owners (Generation changes).
    /// </summary>
    public static class WorkerPool
    {
        private static readonly Queue<Action> queue_ = new Queue<Action>();
        private static bool running_;
        private static int generation_;

        public static int Generation
        {
            get { return generation_; }
        }

        public static void QueueWork(Action work)
        {
            lock (queue_)
            {
                queue_.Enqueue(work);
                // The loop clears running_ under the same lock when it finds the queue empty. A
                // job added after that point therefore starts a new loop instead of being
                // stranded.
                if (!running_)
                {
                    running_ = true;
                    ThreadPool.QueueUserWorkItem(RunQueue);
                }
            }
        }

        public static void CancelQueues()
        {
            lock (queue_)
            {
                queue_.Clear();
                // A job already dequeued still runs to its end; only the bumped generation tells
                // its owner to drop the result.
                generation_++;
            }
        }

        private static void RunQueue(object state)
        {
            while (true)
            {
                Action work;
                lock (queue_)
                {
                    if (queue_.Count == 0)
                    {
                        running_ = false;
                        return;
                    }
                    work = queue_.Dequeue();
                }
                try
                {
                    // Runs outside the lock so that QueueWork is not blocked. Exceptions are
                    // swallowed so that a failing job does not stop the jobs behind it.
                    work();
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
