/*
 * Runs queued actions one at a time, in the order they were enqueued, on a dedicated thread.
 * Enqueue adds an item under a lock and signals an event; the runner wakes, drains the queue item
 * by item, then waits again. Each item can carry an identifier, so pending work of one kind can be
 * dropped. Cancellation, inherited from CancellationTokenSource, ends the runner loop, and Dispose
 * also discards pending work.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace SelviTro
{
    public class JobQueue : CancellationTokenSource
    {
        private String name_;
        private ILogger logger_;
        /// <summary>
        /// Flush(identifier) replaces this with a new queue, so every access goes through
        /// work_lock_.
        /// </summary>
        private volatile Queue<Tuple<object, Action>> work_queue_ = new Queue<Tuple<object, Action>>();
        private ManualResetEventSlim work_semaphore_ = new ManualResetEventSlim();
        private Object work_lock_;
        private bool debug_;
        private Guid instance_;

        public JobQueue(IThread thread, ILogger logger, string name, bool debug = false)
        {
            instance_ = Guid.NewGuid();
            debug_ = debug;

            name_ = string.Format("{0}/{1}", name, instance_);
            logger_ = logger;
            work_lock_ = new object();

            thread.StartThread(string.Format("Job Queue {0}", name), QueueRunner);
        }

        void QueueRunner()
        {
            logger_.Log("Queue Runner for {0} running", name_);
            while (!IsCancellationRequested)
            {
                // The timeout makes an idle runner recheck cancellation at least every 10 seconds.
                // Resetting before draining loses nothing, because an item enqueued after the
                // reset is either picked up by the drain loop below or sets the event again.
                work_semaphore_.Wait(10000);
                work_semaphore_.Reset();

                while (true)
                {
                    Tuple<object, Action> work = null;
                    lock (work_lock_)
                    {
                        if ( work_queue_.Count == 0)
                            break;

                        work = work_queue_.Dequeue();
                    }
                    // Exceptions from an action are swallowed, so one failing job cannot stop the
                    // runner.
                    try
                    {
                        work.Item2();
                    }
                    catch (Exception)
                    {
                    }
                    TaskComplete();
                }
                // This runs after every drain pass, including passes that found nothing after a
                // timeout.
                AllTasksComplete();
            }
        }

        public void Flush()
        {
            lock(work_lock_)
            {
                work_queue_.Clear();
            }
        }

        public void Flush(object identifier)
        {
            lock (work_lock_)
            {
                var old_work_queue = work_queue_;
                work_queue_ = new Queue<Tuple<object, Action>>();
                while ( old_work_queue.Count > 0)
                {
                    var item = old_work_queue.Dequeue();
                    // Identifiers are compared by reference, so a boxed value matches only the
                    // same boxed object.
                    if ( item.Item1 != identifier)
                    {
                        work_queue_.Enqueue(item);
                    }
                }
            }
        }

        public void Enqueue(Action action, object identifier = null)
        {
            lock (work_lock_)
            {
                work_queue_.Enqueue(Tuple.Create(identifier, action));
            }
            work_semaphore_.Set();
        }

        protected virtual void AllTasksComplete()
        {
        }

        protected virtual void TaskComplete()
        {
        }

        /// <summary>
        /// Pending jobs are dropped first; a job that is already running finishes, and the runner
        /// exits at its next cancellation check.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            Flush();
            Cancel();
            base.Dispose(disposing);
        }
    }
}
