using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using JaldeMex.Common.ThrowHelper;

namespace JaldeMex.Common.RequestQueue
{
    /// <summary>
    /// Runs every queued request on one dedicated thread, in the order queued. A thread that has
    /// locked the queue runs its own requests directly instead.
    /// </summary>
    public sealed class RequestQueue : IRequestQueue
    {
        /// <summary>
        /// This is a per-thread lock depth. It lets a locking thread nest lock calls and skip the
        /// queue, while other threads still see zero.
        /// </summary>
        private readonly ThreadLocal<int> threadLockDepth = new ThreadLocal<int>();
        /// <summary>
        /// This event releases the blocker task that holds the worker thread during a lock. Being
        /// auto-reset, one Set frees exactly one waiting blocker.
        /// </summary>
        private readonly AutoResetEvent unlockEvent = new AutoResetEvent(false);
        private QueueTaskScheduler scheduler;

        /// <summary>
        ///   Initializes a new instance of the <see cref="RequestQueue" /> class.
        /// </summary>
        /// <param name="id" >Identifies the thread in the debugger.</param>
        public RequestQueue(string id)
        {
            ThrowHelper.ThrowHelper.ThrowIfArgumentNull(id, "id");
            scheduler = new QueueTaskScheduler(id);
            IsLocked = false;
            // This only sets the value for the constructing thread. Every other thread starts from
            // the ThreadLocal default of zero.
            threadLockDepth.Value = 0;
        }

        public TaskScheduler TaskScheduler { get { return scheduler; } }

        public bool IsLocked { get; private set; }

        public Task<TResult> QueueRequest<TResult>(Func<TResult> func, CancellationToken cancelToken)
        {
            // The queue thread is parked in the blocker task here, so queuing would deadlock. The
            // caller already has exclusive use, so it runs the work inline.
            if (threadLockDepth.Value > 0)
            {
                //doing this synchronously gives a bit better performance without any side effects
                var result = func.Invoke();
                var tcs = new TaskCompletionSource<TResult>();
                tcs.SetResult(result);
                return tcs.Task;
            }

            //queue the task on the main thread and return a task to replace it
            return Task<TResult>.Factory.StartNew(() =>
            {
                // A token cancelled before the task is scheduled leaves the task cancelled without
                // running. This check also catches a cancel that arrives while the task waits in
                // the queue.
                cancelToken.ThrowIfCancellationRequested();

                return func.Invoke();
            }, cancelToken, TaskCreationOptions.None, scheduler);
        }

        public Task QueueRequest(Action action, CancellationToken cancelToken)
        {
            ThrowHelper.ThrowHelper.ThrowIfArgumentNull(action, "action");

            return QueueRequest(() =>
            {
                action();
                return true;
            }, cancelToken);
        }

        public TResult QueueRequestAndWait<TResult>(Func<TResult> func, CancellationToken cancelToken)
        {
            // Result blocks, and it wraps any failure or cancellation in an AggregateException.
            return QueueRequest(func, cancelToken).Result;
        }

        public void QueueRequestAndWait(Action action, CancellationToken cancelToken)
        {
            var task = QueueRequest(action, cancelToken);
            // Passing the token lets the caller stop waiting even if the request has already
            // started. The work itself keeps running.
            task.Wait(cancelToken);
        }

        public void LockQueueToCurrentThread()
        {
            if (threadLockDepth.Value > 0)
            {
                //already locked
                threadLockDepth.Value += 1;
            }
            else
            {
                // This event signals that the blocker has reached the worker thread. Until then,
                // earlier queued work may still be running.
                using var blockerStartedEvent = new ManualResetEvent(false);

                //add a task to the queue that just waits for permission to unlock
                QueueRequest(() =>
                {
                    blockerStartedEvent.Set();
                    // The worker thread stays here, so nothing else queued can run until
                    // UnlockQueue sets unlockEvent.
                    unlockEvent.WaitOne();
                }, CancellationToken.None);

                //wait for the task to run.
                blockerStartedEvent.WaitOne();
                // The depth goes up only after the blocker is running. This ensures inline
                // execution starts only once the worker is idle.
                threadLockDepth.Value += 1;
                IsLocked = true;
            }
        }

        public void UnlockQueue()
        {
            // Each lock call needs one matching unlock on the same thread. Only the final unlock,
            // which brings the depth to zero, releases the blocker.
            threadLockDepth.Value -= 1;
            if (threadLockDepth.Value > 0) return;
            IsLocked = false;
            unlockEvent.Set();
        }


        #region IDisposable Implementation

        public void Dispose()
        {
            Dispose(true);
        }

        private void Dispose(bool disposing)
        {
            // The scheduler is nulled so a second Dispose does nothing. Queuing after this point
            // would pass a null scheduler.
            if (disposing && scheduler != null)
            {
                scheduler.Dispose();
                scheduler = null;
            }
        }

        #endregion IDisposable Implementation


        #region Private Implementation

        // Represent a data structure that can only have tasks queued to it
        private sealed class QueueTaskScheduler : TaskScheduler, IDisposable
        {
            private readonly Thread thread;
            private readonly BlockingCollection<Task> tasks = new BlockingCollection<Task>();

            /// <summary>
            ///   Initializes a new instance of the <see cref="QueueTaskScheduler " /> class.
            /// </summary>
            /// <param name="id" >Identifies the thread in the debugger.</param>
            public QueueTaskScheduler(string id)
            {
                // As a background thread, it does not keep the process alive if Dispose is never
                // called.
                thread = new Thread(ThreadProc) {IsBackground = true, Name = "Request Queue Thread (" + id + ")"};
                thread.Start();
            }

            /// <summary>
            ///   Queues a Task to be executed by this scheduler.
            /// </summary>
            /// <param name="task" >The task to be executed.</param>
            protected override void QueueTask(Task task)
            {
                tasks.Add(task);
            }

            /// <summary>
            ///   Determines whether a Task may be inlined.
            /// </summary>
            /// <param name="task" >The task to be executed.</param>
            /// <param name="taskWasPreviouslyQueued">Whether the task was previously queued.</param>
            /// <returns>
            ///   True if the task was successfully inlined; otherwise, false.
            /// </returns>
            protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
            {
                // Try to run the task.
                return (Thread.CurrentThread == thread) && TryExecuteTask(task);
            }

            /// <summary>
            ///   Gets the tasks currently scheduled.
            /// </summary>
            protected override IEnumerable<Task> GetScheduledTasks()
            {
                return tasks.ToArray();
            }

            private void ThreadProc()
            {
                foreach (var task in tasks.GetConsumingEnumerable())
                    TryExecuteTask(task);
                // The loop ends only after CompleteAdding and once the queue is drained. That is
                // why the collection is disposed here rather than in Dispose.
                tasks.Dispose();
            }

            public void Dispose()
            {
                // Work already queued still runs. Adding more after this throws
                // InvalidOperationException.
                tasks.CompleteAdding();
            }
        }

        #endregion Private Implementation
    }
}
