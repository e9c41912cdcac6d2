/*
 * Stand-in for Silverlight's single UI thread: the Dispatcher, DispatcherTimer, Deployment and the
 * SynchronizationContext that brings WebClient, WCF and OData callbacks back to that thread.
 * The pumping members (Run, RunUntilIdle) are the browser plug-in's side and have no Silverlight
 * counterpart.
 */
using System.Collections.Generic;
using System.Threading;

namespace System.Windows.Threading
{
    /// <summary>
    /// The queue of work for the one UI thread.
    /// </summary>
    public class Dispatcher
    {
        private readonly Queue<Action> _queue = new Queue<Action>();
        private readonly List<DispatcherTimer> _timers = new List<DispatcherTimer>();
        private readonly object _lock = new object();
        private int _operations;
        private DateTime _lastActivity = DateTime.UtcNow;

        internal Dispatcher()
        {
            this.Context = new DispatcherSynchronizationContext(this);
        }

        /// <summary>
        /// Gets the synchronization context that posts to this dispatcher.
        /// </summary>
        public SynchronizationContext Context { get; private set; }

        /// <summary>
        /// Gets the thread that pumps this dispatcher, once pumping began.
        /// </summary>
        public Thread Thread { get; private set; }

        /// <summary>
        /// Tells whether the calling thread is the UI thread.
        /// </summary>
        public bool CheckAccess()
        {
            return this.Thread == null || this.Thread == Thread.CurrentThread;
        }

        /// <summary>
        /// Queues a delegate to run on the UI thread.
        /// </summary>
        public void BeginInvoke(Delegate d, params object[] args)
        {
            this.Post(() => d.DynamicInvoke(args));
        }

        /// <summary>
        /// Queues an action to run on the UI thread.
        /// </summary>
        public void BeginInvoke(Action a)
        {
            this.Post(a);
        }

        internal void Post(Action a)
        {
            lock (this._lock)
            {
                this._queue.Enqueue(a);
                Monitor.PulseAll(this._lock);
            }
        }

        internal void OperationStarted()
        {
            Interlocked.Increment(ref this._operations);
        }

        internal void OperationCompleted()
        {
            Interlocked.Decrement(ref this._operations);
            this.Post(() => { });
        }

        internal void AddTimer(DispatcherTimer timer)
        {
            lock (this._lock)
            {
                if (!this._timers.Contains(timer)) this._timers.Add(timer);
                Monitor.PulseAll(this._lock);
            }
        }

        internal void RemoveTimer(DispatcherTimer timer)
        {
            lock (this._lock)
            {
                this._timers.Remove(timer);
            }
        }

        /// <summary>
        /// Pumps work and due timers on the calling thread for the given time.
        /// </summary>
        public void Run(TimeSpan duration)
        {
            var end = DateTime.UtcNow + duration;
            while (this.PumpOne(end))
            {
            }
        }

        /// <summary>
        /// Pumps until no work is queued, no asynchronous operation is outstanding, no timer is due
        /// within a second and a moment has passed quietly, or until the limit.
        /// </summary>
        public void RunUntilIdle(TimeSpan limit)
        {
            var end = DateTime.UtcNow + limit;
            while (DateTime.UtcNow < end)
            {
                bool busy;
                lock (this._lock)
                {
                    busy = this._queue.Count > 0 || this._operations > 0 ||
                        this._timers.Exists(t => t.Due < DateTime.UtcNow.AddSeconds(1.5)) ||
                        DateTime.UtcNow - this._lastActivity < TimeSpan.FromMilliseconds(250);
                }
                if (!busy) return;
                this.PumpOne(DateTime.UtcNow.AddMilliseconds(50) < end ? DateTime.UtcNow.AddMilliseconds(50) : end);
            }
        }

        private bool PumpOne(DateTime end)
        {
            this.Thread = Thread.CurrentThread;
            SynchronizationContext.SetSynchronizationContext(this.Context);
            Action next = null;
            lock (this._lock)
            {
                while (next == null)
                {
                    var now = DateTime.UtcNow;
                    if (this._queue.Count > 0)
                    {
                        next = this._queue.Dequeue();
                        break;
                    }
                    var timer = this._timers.Find(t => t.Due <= now);
                    if (timer != null)
                    {
                        timer.Due = now + timer.Interval;
                        next = timer.RaiseTick;
                        break;
                    }
                    if (now >= end) return false;
                    var wait = end - now;
                    foreach (var t in this._timers)
                    {
                        if (t.Due - now < wait) wait = t.Due - now;
                    }
                    Monitor.Wait(this._lock, wait < TimeSpan.Zero ? TimeSpan.Zero : wait);
                }
            }
            this._lastActivity = DateTime.UtcNow;
            try
            {
                next();
            }
            catch (Exception e)
            {
                // Reflection's wrappers (a messenger invoking its receivers) are seen through.
                while (e is System.Reflection.TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Application.ReportUnhandled(e);
            }
            this._lastActivity = DateTime.UtcNow;
            return true;
        }
    }

    /// <summary>
    /// Posts callbacks of asynchronous operations to the UI thread and counts those outstanding.
    /// </summary>
    internal class DispatcherSynchronizationContext : SynchronizationContext
    {
        private readonly Dispatcher _dispatcher;

        internal DispatcherSynchronizationContext(Dispatcher dispatcher)
        {
            this._dispatcher = dispatcher;
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            this._dispatcher.Post(() => d(state));
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (this._dispatcher.CheckAccess()) d(state); else this._dispatcher.Post(() => d(state));
        }

        public override void OperationStarted()
        {
            this._dispatcher.OperationStarted();
        }

        public override void OperationCompleted()
        {
            this._dispatcher.OperationCompleted();
        }

        public override SynchronizationContext CreateCopy()
        {
            return this;
        }
    }

    /// <summary>
    /// A timer whose Tick runs on the UI thread.
    /// </summary>
    public class DispatcherTimer
    {
        internal DateTime Due = DateTime.MaxValue;

        /// <summary>
        /// Gets or sets the time between ticks.
        /// </summary>
        public TimeSpan Interval { get; set; }

        /// <summary>
        /// Gets a value telling whether the timer runs.
        /// </summary>
        public bool IsEnabled { get; private set; }

        /// <summary>
        /// Raised on the UI thread at each interval.
        /// </summary>
        public event EventHandler Tick;

        /// <summary>
        /// Starts the timer.
        /// </summary>
        public void Start()
        {
            this.IsEnabled = true;
            this.Due = DateTime.UtcNow + this.Interval;
            Deployment.Current.Dispatcher.AddTimer(this);
        }

        /// <summary>
        /// Stops the timer.
        /// </summary>
        public void Stop()
        {
            this.IsEnabled = false;
            Deployment.Current.Dispatcher.RemoveTimer(this);
        }

        internal void RaiseTick()
        {
            var tick = this.Tick;
            if (tick != null) tick(this, EventArgs.Empty);
        }
    }
}

namespace System.Windows
{
    using System.Windows.Threading;

    /// <summary>
    /// The running application's deployment.
    /// </summary>
    public class Deployment : DependencyObject
    {
        private static readonly Deployment current = new Deployment();
        private readonly Dispatcher _dispatcher = new Dispatcher();

        /// <summary>
        /// Gets the current deployment.
        /// </summary>
        public static Deployment Current
        {
            get { return current; }
        }

        /// <summary>
        /// Gets the UI thread's dispatcher.
        /// </summary>
        public new Dispatcher Dispatcher
        {
            get { return this._dispatcher; }
        }
    }
}
