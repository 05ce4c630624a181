using System;
using SymeBex.Messaging.Models;

namespace SymeBex.Messaging.Interfaces
{
    /// <summary>
    /// Something that tells the application what happens to it.
    /// </summary>
    public interface INotifier
    {
        event EventHandler<NotifyEventArgs> Notify;
    }
}
