using System;

namespace SymeBex.Interfaces
{
    /// <summary>
    /// Runs work on the user interface's thread.
    /// </summary>
    public interface IDispatcher
    {
        void Invoke(Action action);
    }
}
