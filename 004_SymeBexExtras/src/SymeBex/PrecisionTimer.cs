using System;
using System.Threading;

namespace SymeBex
{
    /// <summary>
    /// A timer that starts when it is made and ticks after the due time, then at each period,
    /// through the synchronization context it was made under (the UI thread's, as a dispatcher timer) or the thread pool.
    /// </summary>
    public class PrecisionTimer
    {
        private readonly Timer timer;

        public PrecisionTimer(TimeSpan dueTime, TimeSpan period)
        {
            SynchronizationContext context = SynchronizationContext.Current ?? new SynchronizationContext();
            timer = new Timer(_ => context.Post(__ => Tick?.Invoke(this, true), null), null, dueTime, period);
        }

        /// <summary>
        /// Raised at each tick, with true while the timer runs.
        /// </summary>
        public event EventHandler<bool> Tick;
    }
}
