using System;
using System.Threading;
using System.Threading.Tasks;
using SymeBex.Interfaces;

namespace RayfinControl.Tests
{
    /// <summary>
    /// Runs the work at once on the caller's thread, as the UI thread would, and counts the Invoke calls.
    /// </summary>
    internal sealed class Dispatcher : IDispatcher
    {
        /// <summary>
        /// A public field so Interlocked can take it by ref. Only Invoke counts calls.
        /// </summary>
        public int Calls;

        public void Invoke(Action action)
        {
            Interlocked.Increment(ref Calls);
            action();
        }

        /// <summary>
        /// Unlike the other members, this runs the work on the thread pool and is not counted.
        /// </summary>
        public Task BeginInvoke(Action action) => Task.Run(action);

        public void ExecuteOnUIThread(Action action) => action();

        public Task ExecuteOnUIThreadAsync(Func<Task> action) => action();
    }
}
