/*
 * Single shared helper that runs delegates on the WPF application's UI thread: work already on
 * that thread runs inline, other work is marshalled through Application.Current's Dispatcher.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using SymeBex.Interfaces;

namespace SymeBex.Extras.Helpers
{
    public class AppDispatcher : IDispatcher
    {
        /// <summary>
        /// Lazy defers creation until first use and makes that creation thread-safe.
        /// </summary>
        private static readonly Lazy<AppDispatcher> instance = new Lazy<AppDispatcher>(() => new AppDispatcher());
        public static AppDispatcher Instance => instance.Value;

        public T Invoke<T>(Func<T> func)
        {
            // A null delegate returns default(T) without touching the dispatcher.
            return func is null
                ? default(T)
                : Application.Current?.Dispatcher?.CheckAccess() == true
                    ? func()
                    : Application.Current.Dispatcher.Invoke(func);
        }

        public void Invoke(Action action)
        {
            if (action is null)
                return;

            // With no current Application, the null-conditionals make the call do nothing.
            if (Application.Current?.Dispatcher?.CheckAccess() == true)
                action();
            else
                Application.Current?.Dispatcher?.Invoke(action);
        }

        /// <summary>
        /// Off the UI thread the action is only queued, and the method completes without waiting
        /// for it to run.
        /// </summary>
        public async Task BeginInvoke(Action action)
        {
            if (action is null)
                return;

            if (Application.Current?.Dispatcher?.CheckAccess() == true)
                action();
            else
                Application.Current?.Dispatcher?.BeginInvoke(action);
        }

        public void ExecuteOnUIThread(Action action) => Invoke(action);

        public Task ExecuteOnUIThreadAsync(Func<Task> action)
        {
            if (action is null)
                return Task.CompletedTask;

            // InvokeAsync yields a Task<Task>; Unwrap returns the inner task so callers await the
            // async action itself. When already on the UI thread, or no dispatcher exists, the
            // action runs on the calling thread.
            return Application.Current?.Dispatcher?.CheckAccess() == false
                ? Application.Current.Dispatcher.InvokeAsync(action).Task.Unwrap()
                : action();
        }
    }
}
