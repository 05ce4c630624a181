using System;
using System.Threading.Tasks;

namespace SymeBex.Interfaces
{
    /// <summary>
    /// Runs work on the user interface's thread.
    /// </summary>
    public interface IDispatcher
    {
        void Invoke(Action action);

        Task BeginInvoke(Action action);

        void ExecuteOnUIThread(Action action);

        Task ExecuteOnUIThreadAsync(Func<Task> action);
    }
}
