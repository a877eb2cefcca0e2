// Stands in for Silverlight's System.Windows.Threading: the one UI dispatcher and its timers, on a virtual clock.
// BeginInvoke queues from any thread; the host runs the queue and, as it lets time pass, what falls due (timer ticks,
// storyboard completions) in time order.
using System.Collections.Generic;
using PhoneStub;

namespace System.Windows.Threading
{
    public sealed class Dispatcher
    {
        internal static readonly Dispatcher Main = new Dispatcher();
        const int MaxRunsAtOneTime = 100000;

        sealed class Job
        {
            internal TimeSpan Time;
            internal long Order;
            internal Action Action;
        }

        readonly object gate = new object();
        readonly Queue<Action> queue = new Queue<Action>();
        readonly List<Job> jobs = new List<Job>();
        long order;
        internal TimeSpan Now;

        /// <summary>
        /// Returns nothing here, where Silverlight's BeginInvoke returns a DispatcherOperation, and
        /// the action waits until the host runs the queue.
        /// </summary>
        public void BeginInvoke(Action a)
        {
            lock (gate)
            {
                queue.Enqueue(a);
            }
        }

        internal object Schedule(TimeSpan delay, Action action)
        {
            lock (gate)
            {
                Job job = new Job { Time = Now + delay, Order = ++order, Action = action };
                jobs.Add(job);
                return job;
            }
        }

        internal void Cancel(object job)
        {
            lock (gate)
            {
                jobs.Remove(job as Job);
            }
        }

        internal void Clear()
        {
            lock (gate)
            {
                queue.Clear();
                jobs.Clear();
            }
        }

        Job Next()
        {
            Job next = null;
            foreach (Job job in jobs)
            {
                if (next == null || job.Time < next.Time || (job.Time == next.Time && job.Order < next.Order))
                {
                    next = job;
                }
            }
            return next;
        }

        // Runs the queue and what is due now; true if anything ran. A loop that never lets the clock move is cut.
        internal bool Run()
        {
            bool ran = false;
            for (int count = 0; count < MaxRunsAtOneTime; count++)
            {
                Action action = null;
                lock (gate)
                {
                    if (queue.Count > 0)
                    {
                        action = queue.Dequeue();
                    }
                    else
                    {
                        Job job = Next();
                        if (job != null && job.Time <= Now)
                        {
                            jobs.Remove(job);
                            action = job.Action;
                        }
                    }
                }
                if (action == null)
                {
                    return ran;
                }
                ran = true;
                Emulator.Guard(action);
            }
            // The cut drops every queued action and every pending timer tick or storyboard
            // completion, which a real dispatcher never does. A DispatcherTimer that was running
            // still reports IsEnabled afterwards but no longer ticks.
            Emulator.Report("dispatcher: stopped after " + MaxRunsAtOneTime + " runs without time passing");
            Clear();
            return ran;
        }

        internal void Advance(TimeSpan span)
        {
            TimeSpan end = Now + span;
            while (true)
            {
                Run();
                Job next;
                lock (gate)
                {
                    next = Next();
                }
                if (next == null || next.Time > end)
                {
                    break;
                }
                if (next.Time > Now)
                {
                    Now = next.Time;
                }
            }
            Now = end;
            Run();
        }
    }

    public sealed class DispatcherTimer
    {
        object tick;

        public TimeSpan Interval { get; set; }

        public bool IsEnabled
        {
            get { return tick != null; }
        }

        public event EventHandler Tick;

        public void Start()
        {
            Stop();
            Next();
        }

        public void Stop()
        {
            Dispatcher.Main.Cancel(tick);
            tick = null;
        }

        void Next()
        {
            TimeSpan interval = Interval > TimeSpan.FromMilliseconds(1) ? Interval : TimeSpan.FromMilliseconds(1);
            tick = Dispatcher.Main.Schedule(interval, () =>
            {
                Next();
                Tick?.Invoke(this, EventArgs.Empty);
            });
        }
    }
}
