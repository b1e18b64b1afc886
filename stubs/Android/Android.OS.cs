// Stands in for Android.OS: Bundle, Build.VERSION and the main thread's Looper (one queue of work run on one thread).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Android.OS
{
    public class Bundle
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public ICollection<string> KeySet() => values.Keys;
        public bool ContainsKey(string key) => values.ContainsKey(key);
        public void PutString(string key, string value) => values[key] = value;
        public string GetString(string key) => values.TryGetValue(key, out var v) ? v as string : null;
        public string GetString(string key, string defaultValue) => GetString(key) ?? defaultValue;
    }

    public static class Build
    {
        public static class VERSION
        {
            public static string Release => "10";
            public static int SdkInt => 29;
        }
    }

    /// <summary>The main thread's message queue. Messages and due delayed messages run one at a time on
    /// <see cref="Thread"/>, under a SynchronizationContext that posts back here, so awaits return to it.</summary>
    public sealed class Looper
    {
        sealed class Delayed { public long Due; public Action Action; public bool Busy; }

        readonly object gate = new object();
        readonly Queue<Action> queue = new Queue<Action>();
        readonly List<Delayed> delayed = new List<Delayed>();
        readonly Stopwatch clock = Stopwatch.StartNew();
        readonly MainContext context;
        bool running, quit;
        int operations;
        long lastActivity;

        Looper(Thread thread) { Thread = thread; context = new MainContext(this); }

        public static Looper MainLooper { get; private set; }
        public Thread Thread { get; }
        public bool IsCurrentThread => Thread.CurrentThread == Thread;
        public SynchronizationContext SynchronizationContext => context;

        /// <summary>An exception no app code caught on the main thread (on a phone the app would crash).</summary>
        public event Action<Exception> Crashed;
        /// <summary>Runs after every message; the platform follows the visible page with it.</summary>
        public event Action AfterEach;

        /// <summary>Makes the calling thread the main thread.</summary>
        public static Looper PrepareMainLooper()
        {
            MainLooper = new Looper(Thread.CurrentThread);
            SynchronizationContext.SetSynchronizationContext(MainLooper.context);
            return MainLooper;
        }

        public void Post(Action action)
        {
            lock (gate) { queue.Enqueue(action); Monitor.PulseAll(gate); }
        }

        /// <summary>Runs <paramref name="action"/> after <paramref name="delayMs"/>. A busy message keeps the
        /// looper from counting as idle until it has run (a first timer tick, an animation frame).</summary>
        public void PostDelayed(Action action, long delayMs, bool busy = false)
        {
            lock (gate) { delayed.Add(new Delayed { Due = clock.ElapsedMilliseconds + Math.Max(0, delayMs), Action = action, Busy = busy }); Monitor.PulseAll(gate); }
        }

        public void Quit() { lock (gate) { quit = true; Monitor.PulseAll(gate); } }

        /// <summary>Runs messages on the calling (main) thread until <see cref="Quit"/>.</summary>
        public void Loop() { while (RunOne(Timeout.Infinite)) { } }

        /// <summary>Runs every message that is due now (for a host that pumps by hand).</summary>
        public void RunPending() { while (RunOne(0)) { } }

        bool RunOne(int waitMs)
        {
            Action next = null;
            lock (gate)
            {
                var until = waitMs < 0 ? long.MaxValue : clock.ElapsedMilliseconds + waitMs;
                while (!quit)
                {
                    var now = clock.ElapsedMilliseconds;
                    long nextDue = long.MaxValue;
                    for (int i = 0; i < delayed.Count; i++)
                    {
                        if (delayed[i].Due <= now) { queue.Enqueue(delayed[i].Action); delayed.RemoveAt(i--); }
                        else nextDue = Math.Min(nextDue, delayed[i].Due);
                    }
                    if (queue.Count > 0) { next = queue.Dequeue(); running = true; break; }
                    var wait = Math.Min(nextDue, until) - now;
                    if (wait <= 0 && until <= now) return false;
                    Monitor.Wait(gate, (int)Math.Min(Math.Max(wait, 1), int.MaxValue));
                }
                if (quit) return false;
            }
            if (SynchronizationContext.Current != context) SynchronizationContext.SetSynchronizationContext(context);
            try { next(); }
            catch (Exception ex) { Report(ex); }
            try { AfterEach?.Invoke(); }
            catch (Exception ex) { Report(ex); }
            lock (gate) { running = false; lastActivity = clock.ElapsedMilliseconds; }
            return true;
        }

        void Report(Exception ex)
        {
            if (Crashed == null) Console.Error.WriteLine("main thread: " + ex);
            else Crashed(ex);
        }

        /// <summary>True when nothing is queued or running, no async void method is still pending, no busy
        /// delayed message waits, and nothing ran for <paramref name="quietMs"/>.</summary>
        public bool IsIdle(int quietMs, bool countPendingWork = true)
        {
            lock (gate)
            {
                if (running || queue.Count > 0) return false;
                if (clock.ElapsedMilliseconds - lastActivity < quietMs) return false;
                if (!countPendingWork) return true;
                return operations == 0 && !delayed.Exists(d => d.Busy);
            }
        }

        void Touch() { lock (gate) lastActivity = clock.ElapsedMilliseconds; }

        sealed class MainContext : SynchronizationContext
        {
            readonly Looper looper;
            public MainContext(Looper looper) { this.looper = looper; }
            public override void Post(SendOrPostCallback d, object state) => looper.Post(() => d(state));
            public override void Send(SendOrPostCallback d, object state)
            {
                if (looper.IsCurrentThread) { d(state); return; }
                Exception error = null;
                using (var done = new ManualResetEventSlim())
                {
                    looper.Post(() => { try { d(state); } catch (Exception ex) { error = ex; } finally { done.Set(); } });
                    done.Wait();
                }
                if (error != null) throw error;
            }
            public override void OperationStarted() => Interlocked.Increment(ref looper.operations);
            public override void OperationCompleted() { Interlocked.Decrement(ref looper.operations); looper.Touch(); }
            public override SynchronizationContext CreateCopy() => this;
        }
    }
}
