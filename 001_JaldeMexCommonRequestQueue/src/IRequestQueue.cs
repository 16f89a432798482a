using System;
using System.Threading;
using System.Threading.Tasks;

namespace JaldeMex.Common.RequestQueue
{
    /// <summary>
    /// Serializes requests onto a single thread, with optional exclusive takeover by one caller
    /// thread.
    /// </summary>
    public interface IRequestQueue
    {
        /// <summary>
        /// Returns the build in TaskScheduler
        /// </summary>
        TaskScheduler TaskScheduler { get; }

        /// <summary>
        /// Returns whether or not the queue is locked
        /// </summary>
        bool IsLocked { get; }

        /// <summary>
        ///     Queues a task into the queue that will return a value upon completion
        /// </summary>
        /// <param name="func">Function to be performed in the queue</param>
        /// <param name="cancelToken">token to cancel request if it hasn't been started</param>
        /// <returns>Task that returns a value upon completion</returns>
        Task<TResult> QueueRequest<TResult>(Func<TResult> func, CancellationToken cancelToken);

        /// <summary>
        ///     Queues a task into the queue
        /// </summary>
        /// <param name="action">Function to be performed in the queue</param>
        /// <param name="cancelToken">token to cancel request if it hasn't been started</param>
        /// <returns>Task that completes</returns>
        Task QueueRequest(Action action, CancellationToken cancelToken);

        /// <summary>
        ///     Queues a task into the queue that waits for completion
        /// </summary>
        /// <param name="func">Function to be performed in the queue</param>
        /// <param name="cancelToken">token to cancel request if it hasn't been started</param>
        /// <returns>Returns the results of the function performed</returns>
        TResult QueueRequestAndWait<TResult>(Func<TResult> func, CancellationToken cancelToken);

        /// <summary>
        ///     Queues a task into the queue that waits for completion
        /// </summary>
        /// <param name="action">Function to be performed in the queue</param>
        /// <param name="cancelToken">token to cancel request if it hasn't been started</param>
        void QueueRequestAndWait(Action action, CancellationToken cancelToken);

        /// <summary>
        ///     Locks the queue to the current thread and waits for any other running functions in the queue to complete.
        /// </summary>
        void LockQueueToCurrentThread();

        /// <summary>
        ///     Unlocks the queue from the current thread if it was previously locked with a call to LockQueueToCurrentThread
        /// </summary>
        void UnlockQueue();
    }
}
