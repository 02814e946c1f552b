// Stand-in for Silverlight's System.Windows.Threading: the phone's one UI thread, its queue, its
// timers, and the SynchronizationContext that brings WebClient completions back to it.
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Controls.Primitives;

namespace System.Windows.Threading
{
    public class Dispatcher
    {
        private readonly object gate = new object();
        private readonly Queue<Action> queue = new Queue<Action>();
        private readonly List<DispatcherTimer> timers = new List<DispatcherTimer>();
        private readonly PhoneSynchronizationContext context;
        private int outstanding;

        public Dispatcher() { context = new PhoneSynchronizationContext(this); }

        /// <summary>The phone's UI dispatcher.</summary>
        public static Dispatcher Current { get; set; }

        /// <summary>
        /// Returns nothing here, where Silverlight's Dispatcher.BeginInvoke returns a
        /// DispatcherOperation, and the action runs only once RunUntilIdle is called rather than on
        /// a loop of its own.
        /// </summary>
        public void BeginInvoke(Action a)
        {
            lock (gate)
            {
                queue.Enqueue(a);
                Monitor.PulseAll(gate);
            }
        }

        internal void OperationStarted() { Interlocked.Increment(ref outstanding); }

        internal void OperationCompleted()
        {
            lock (gate)
            {
                outstanding--;
                Monitor.PulseAll(gate);
            }
        }

        internal void StartTimer(DispatcherTimer timer) { lock (gate) if (!timers.Contains(timer)) timers.Add(timer); }

        internal void StopTimer(DispatcherTimer timer) { lock (gate) timers.Remove(timer); }

        /// <summary>
        /// Runs queued work and due timers on the calling thread until nothing is queued, no
        /// async operation is outstanding and no timer runs, or until the time is up. An
        /// exception from app code goes to Application.UnhandledException; unhandled, the app closes.
        /// </summary>
        public void RunUntilIdle(TimeSpan limit)
        {
            SynchronizationContext previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(context);
            Stopwatch watch = Stopwatch.StartNew();
            try
            {
                while (watch.Elapsed < limit && !Microsoft.Phone.Shell.PhoneApplicationService.Current.IsClosed)
                {
                    Action next = null;
                    lock (gate)
                    {
                        DispatcherTimer due = timers.FirstOrDefault(t => t.DueAt <= DateTime.UtcNow);
                        if (queue.Count > 0) next = queue.Dequeue();
                        else if (due != null) next = due.Fire;
                        else if (outstanding == 0 && timers.Count == 0) return;
                        else Monitor.Wait(gate, 20);
                    }
                    if (next != null) Run(next);
                }
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        private void Run(Action step)
        {
            try
            {
                step();
                if (Application.Current.RootVisual is FrameworkElement root) root.RefreshBindings();
                foreach (Popup popup in PhoneHost.OpenPopups.ToList()) popup.RefreshBindings();
            }
            catch (Exception ex)
            {
                if (!Application.Current.ReportUnhandled(ex))
                {
                    PhoneHost.Notices.Add("应用已退出: " + ex.GetType().Name + ": " + ex.Message);
                    Microsoft.Phone.Shell.PhoneApplicationService.Current.Close();
                }
            }
        }

        private class PhoneSynchronizationContext : SynchronizationContext
        {
            private readonly Dispatcher dispatcher;
            public PhoneSynchronizationContext(Dispatcher dispatcher) { this.dispatcher = dispatcher; }

            public override void Post(SendOrPostCallback d, object state) { dispatcher.BeginInvoke(() => d(state)); }
            public override void OperationStarted() { dispatcher.OperationStarted(); }
            public override void OperationCompleted() { dispatcher.OperationCompleted(); }
        }
    }

    /// <summary>
    /// Has no IsEnabled here, and ticks only while a RunUntilIdle call is running, not on its own
    /// clock like Silverlight's DispatcherTimer.
    /// </summary>
    public class DispatcherTimer
    {
        private readonly Dispatcher dispatcher = Dispatcher.Current;

        public TimeSpan Interval { get; set; }
        public event EventHandler Tick;
        internal DateTime DueAt;

        public void Start()
        {
            DueAt = DateTime.UtcNow + Interval;
            dispatcher.StartTimer(this);
        }

        public void Stop()
        {
            dispatcher.StopTimer(this);
        }

        internal void Fire()
        {
            DueAt = DateTime.UtcNow + Interval;
            if (Tick != null) Tick(this, EventArgs.Empty);
        }
    }
}
