/*
 * Drives RequestQueue through its public calls. Queued delegates run one at a time, in submission
 * order, on a single thread other than the caller's. A token cancelled before start cancels the
 * task and leaves the work unrun. Null arguments are named in the exception. A lock runs the
 * owning thread's requests inline and holds other threads until every nested lock is released.
 * Dispose lets already-queued work finish and refuses new work.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using JaldeMex.Common.RequestQueue;
using Xunit;

public class RequestQueueTests
{
    [Fact]
    public void QueuedWorkRunsInOrderOnTheQueueThread()
    {
        var queue = new RequestQueue("q1");
        var order = new List<int>();
        var threads = new HashSet<int>();
        var tasks = new List<Task>();
        for (var i = 0; i < 5; i++)
        {
            // Copies the loop variable so each delegate records its own value.
            var n = i;
            tasks.Add(queue.QueueRequest(() => { order.Add(n); threads.Add(Thread.CurrentThread.ManagedThreadId); }, CancellationToken.None));
        }

        // This waits behind the five earlier requests and returns the worker's thread id; the
        // one-element set at 398 shows all of them shared that thread.
        var answer = queue.QueueRequestAndWait(() => Thread.CurrentThread.ManagedThreadId, CancellationToken.None);

        Assert.True(Task.WaitAll(tasks.ToArray(), 5000));
        Assert.Equal(new[] { 0, 1, 2, 3, 4 }, order);
        Assert.Equal(new[] { answer }, threads);
        Assert.NotEqual(Thread.CurrentThread.ManagedThreadId, answer);
    }

    [Fact]
    public void TokenCancelledBeforeStartLeavesTheWorkUnrun()
    {
        var queue = new RequestQueue("q2");
        var ran = false;
        var source = new CancellationTokenSource();
        source.Cancel();

        var task = queue.QueueRequest(() => ran = true, source.Token);

        // Waiting on the cancelled task throws AggregateException, and the task ends Canceled, not
        // Faulted.
        Assert.Throws<AggregateException>(() => { task.Wait(5000); });
        Assert.True(task.IsCanceled);
        Assert.False(ran);
    }

    [Fact]
    public void NullIdOrActionThrows()
    {
        Assert.Equal("id", Assert.Throws<ArgumentNullException>(() => new RequestQueue(null)).ParamName);
        Assert.Equal("action", Assert.Throws<ArgumentNullException>(() => { new RequestQueue("q3").QueueRequest((Action)null, CancellationToken.None); }).ParamName);
    }

    [Fact]
    public void LockWaitsForRunningWorkAndHoldsOtherThreadsUntilTheLastUnlock()
    {
        var queue = new RequestQueue("q4");
        var release = new ManualResetEventSlim();
        var earlier = queue.QueueRequest(() => release.Wait(), CancellationToken.None);
        var locking = Task.Run(() =>
        {
            // Locking blocks until the running request finishes; the 200 ms timeout at 437 shows
            // it waits for release.
            queue.LockQueueToCurrentThread();
            var done = earlier.IsCompleted;
            queue.UnlockQueue();
            return done;
        });
        Assert.False(locking.Wait(200));
        release.Set();
        Assert.True(locking.Result);

        // Locks nest: taken twice here, they need two UnlockQueue calls at 449 and 451 before
        // other threads proceed.
        queue.LockQueueToCurrentThread();
        queue.LockQueueToCurrentThread();
        Assert.True(queue.IsLocked);
        var me = Thread.CurrentThread.ManagedThreadId;
        // While the lock is held, the owner's request runs inline on the owner's own thread.
        Assert.Equal(me, queue.QueueRequestAndWait(() => Thread.CurrentThread.ManagedThreadId, CancellationToken.None));

        var other = Task.Run(() => queue.QueueRequestAndWait(() => 1, CancellationToken.None));
        Assert.False(other.Wait(200));
        queue.UnlockQueue();
        Assert.False(other.Wait(200));
        queue.UnlockQueue();
        Assert.True(other.Wait(5000));
        Assert.False(queue.IsLocked);
    }

    [Fact]
    public void DisposeRunsQueuedWorkThenRefusesMore()
    {
        var queue = new RequestQueue("q5");
        var gate = new ManualResetEventSlim();
        queue.QueueRequest(() => gate.Wait(), CancellationToken.None);
        // This request is queued behind the gated one before Dispose and still completes with 42
        // once the gate opens.
        var queued = queue.QueueRequest(() => 42, CancellationToken.None);

        queue.Dispose();
        gate.Set();

        Assert.Equal(42, queued.Result);
        // ThrowsAny accepts either an immediate throw or a faulted task on Wait.
        Assert.ThrowsAny<Exception>(() => { queue.QueueRequest(() => 1, CancellationToken.None).Wait(); });
    }
}
