using System;
using System.Threading;

namespace SymeBex
{
    /// <summary>
    /// A timer that starts when it is made and ticks after the due time, then at each period.
    /// </summary>
    public class PrecisionTimer
    {
        private readonly Timer timer;

        public PrecisionTimer(TimeSpan dueTime, TimeSpan period)
        {
            timer = new Timer(_ => Tick?.Invoke(this, true), null, dueTime, period);
        }

        /// <summary>
        /// Raised at each tick, with true while the timer runs.
        /// </summary>
        public event EventHandler<bool> Tick;
    }
}
