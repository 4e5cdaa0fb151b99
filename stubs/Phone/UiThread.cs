// The phone stand-in: the phone's single UI thread. It runs Device.BeginInvokeOnMainThread work,
// timers and await continuations (through its SynchronizationContext) one after another.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Phone
{
    public sealed class UiThread
    {
        readonly Queue<Action> _queue = new Queue<Action>();
        readonly object _lock = new object();
        readonly Thread _thread;
        readonly Stopwatch _clock = Stopwatch.StartNew();
        long _lastActivityMs;
        bool _busy;

        public UiThread()
        {
            Context = new UiSynchronizationContext(this);
            _thread = new Thread(Run) { IsBackground = true, Name = "UI thread" };
            _thread.Start();
        }

        public static UiThread Current { get; set; }

        public SynchronizationContext Context { get; }

        public bool IsOnThread => Thread.CurrentThread == _thread;

        /// <summary>What to do with an exception thrown by queued work.</summary>
        public Action<Exception> OnError { get; set; } = e => { Console.WriteLine("error: " + e.Message); if (Environment.GetEnvironmentVariable("PHONE_TRACE") == "1") Console.WriteLine(e); };

        public void Post(Action action)
        {
            lock (_lock)
            {
                _queue.Enqueue(action);
                _lastActivityMs = _clock.ElapsedMilliseconds;
                Monitor.PulseAll(_lock);
            }
        }

        /// <summary>Runs the function on the UI thread and waits for it; its exception is thrown here.</summary>
        public T Invoke<T>(Func<T> func)
        {
            if (IsOnThread)
                return func();
            T result = default;
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(() =>
                {
                    try { result = func(); }
                    catch (Exception e) { error = e; }
                    finally { done.Set(); }
                });
                done.Wait();
            }
            if (error != null)
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
            return result;
        }

        public void Invoke(Action action) => Invoke<object>(() => { action(); return null; });

        /// <summary>
        /// Waits until the UI thread has had no work for quietMs milliseconds, no request is under
        /// way and the app's async work has ended or waits for the user, or capMs have passed.
        /// </summary>
        public void WaitUntilIdle(Func<bool> waitsForUser, int quietMs = 200, int capMs = 5000)
        {
            var start = _clock.ElapsedMilliseconds;
            while (true)
            {
                lock (_lock)
                {
                    var now = _clock.ElapsedMilliseconds;
                    if (_queue.Count == 0 && !_busy && now - _lastActivityMs >= quietMs && NetworkActivity.InFlight == 0 && (_operations == 0 || waitsForUser()))
                        return;
                    if (now - start >= capMs)
                        return;
                }
                Thread.Sleep(20);
            }
        }

        int _operations;

        /// <summary>The app's async void work (commands, navigation handlers) under way.</summary>
        internal void OperationStarted() => Interlocked.Increment(ref _operations);

        internal void OperationCompleted() => Interlocked.Decrement(ref _operations);

        void Run()
        {
            SynchronizationContext.SetSynchronizationContext(Context);
            while (true)
            {
                Action action;
                lock (_lock)
                {
                    while (_queue.Count == 0)
                        Monitor.Wait(_lock);
                    action = _queue.Dequeue();
                    _busy = true;
                }
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    try { OnError(e); } catch { }
                }
                finally
                {
                    lock (_lock)
                    {
                        _busy = false;
                        _lastActivityMs = _clock.ElapsedMilliseconds;
                    }
                }
            }
        }
    }

    /// <summary>Posts to the UI thread's queue, so that await continuations come back to it.</summary>
    public sealed class UiSynchronizationContext : SynchronizationContext
    {
        readonly UiThread _ui;

        public UiSynchronizationContext(UiThread ui)
        {
            _ui = ui;
        }

        public override void Post(SendOrPostCallback d, object state) => _ui.Post(() => d(state));

        public override void Send(SendOrPostCallback d, object state) => _ui.Invoke(() => d(state));

        public override SynchronizationContext CreateCopy() => this;

        public override void OperationStarted() => _ui.OperationStarted();

        public override void OperationCompleted() => _ui.OperationCompleted();
    }
}
