// Stand-in written for this project: the phone's main thread, a message loop with a
// SynchronizationContext; Device timers, BeginInvokeOnMainThread and awaits all post to it.
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace Android.Emulator
{
    internal sealed class MainLoop : SynchronizationContext
    {
        private readonly object gate = new object();
        private readonly Queue<(SendOrPostCallback Callback, object State)> queue = new Queue<(SendOrPostCallback, object)>();
        private readonly List<Timer> timers = new List<Timer>();
        private readonly Thread thread;
        private bool quit;
        private int operations;

        public MainLoop()
        {
            thread = new Thread(Run) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        /// <summary>The exception that ended the app, if one did.</summary>
        public Exception Crash { get; private set; }

        public bool IsMainThread => Thread.CurrentThread == thread;

        /// <summary>Quiet and no async-void operation running.</summary>
        public bool Idle => Quiet && Volatile.Read(ref operations) == 0;

        /// <summary>Nothing queued, nothing due, no timer about to fire for the first time (an async-void operation may wait, e.g. on a dialog).</summary>
        public bool Quiet
        {
            get
            {
                lock (gate)
                {
                    var soon = DateTime.UtcNow.AddSeconds(1.5);
                    return queue.Count == 0 && !timers.Exists(t => t.Due <= DateTime.UtcNow || (!t.Fired && t.Due <= soon));
                }
            }
        }

        /// <summary>
        /// The base class queues to the thread pool; here the callback goes to this loop's queue
        /// and runs on the main thread.
        /// </summary>
        public override void Post(SendOrPostCallback d, object state)
        {
            lock (gate)
            {
                queue.Enqueue((d, state));
                Monitor.PulseAll(gate);
            }
        }

        /// <summary>
        /// Unlike the base SynchronizationContext, which runs the delegate on the calling thread, a
        /// call from another thread is queued to the main thread and waited for. Its exception is
        /// rethrown to the caller, and if the app ends first the wait gives up with
        /// InvalidOperationException.
        /// </summary>
        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsMainThread)
            {
                d(state);
                return;
            }
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(_ =>
                {
                    try
                    {
                        d(state);
                    }
                    catch (Exception e)
                    {
                        error = e;
                    }
                    finally
                    {
                        done.Set();
                    }
                }, null);
                while (!done.Wait(100))
                {
                    if (Crash != null || quit)
                    {
                        throw new InvalidOperationException("The phone's app has ended.", Crash);
                    }
                }
            }
            if (error != null)
            {
                ExceptionDispatchInfo.Capture(error).Throw();
            }
        }

        public T Invoke<T>(Func<T> func)
        {
            T result = default;
            Send(_ => result = func(), null);
            return result;
        }

        /// <summary>
        /// Hands back this same loop, where the base class returns a new plain context, so copies
        /// still post to the main thread.
        /// </summary>
        public override SynchronizationContext CreateCopy()
        {
            return this;
        }

        /// <summary>
        /// The base class does nothing here; counting lets Idle wait for async-void work that is
        /// still running.
        /// </summary>
        public override void OperationStarted()
        {
            Interlocked.Increment(ref operations);
        }

        public override void OperationCompleted()
        {
            Interlocked.Decrement(ref operations);
        }

        /// <summary>Runs the callback on the main thread after the interval, again while it returns true.</summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            lock (gate)
            {
                timers.Add(new Timer { Interval = interval, Due = DateTime.UtcNow + interval, Callback = callback });
                Monitor.PulseAll(gate);
            }
        }

        public void Quit()
        {
            lock (gate)
            {
                quit = true;
                Monitor.PulseAll(gate);
            }
            if (!IsMainThread)
            {
                thread.Join(5000);
            }
        }

        private void Run()
        {
            SetSynchronizationContext(this);
            while (true)
            {
                Action work = null;
                lock (gate)
                {
                    while (work == null)
                    {
                        if (quit)
                        {
                            return;
                        }
                        if (queue.Count > 0)
                        {
                            var item = queue.Dequeue();
                            work = () => item.Callback(item.State);
                            break;
                        }
                        var now = DateTime.UtcNow;
                        Timer next = null;
                        foreach (var timer in timers)
                        {
                            if (next == null || timer.Due < next.Due)
                            {
                                next = timer;
                            }
                        }
                        if (next != null && next.Due <= now)
                        {
                            timers.Remove(next);
                            work = () => Fire(next);
                            break;
                        }
                        Monitor.Wait(gate, next == null ? Timeout.InfiniteTimeSpan : next.Due - now);
                    }
                }
                try
                {
                    work();
                }
                catch (Exception e)
                {
                    // An exception nobody catches ends the app, as on a phone.
                    Crash = e;
                    lock (gate)
                    {
                        quit = true;
                    }
                    return;
                }
            }
        }

        private void Fire(Timer timer)
        {
            timer.Fired = true;
            if (timer.Callback())
            {
                lock (gate)
                {
                    timer.Due = DateTime.UtcNow + timer.Interval;
                    timers.Add(timer);
                }
            }
        }

        private sealed class Timer
        {
            public TimeSpan Interval;
            public DateTime Due;
            public Func<bool> Callback;
            public bool Fired;
        }
    }
}
