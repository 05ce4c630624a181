using SymeBex.Messaging.Models;

namespace SymeBex.Messaging.Interfaces
{
    /// <summary>
    /// Something that MessageIOC hands notifications to, such as a dialog service.
    /// </summary>
    public interface INotifiable
    {
        void Receive(object sender, NotifyEventArgs e);
    }
}
