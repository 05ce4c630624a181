using System.Threading.Tasks;
using SymeBex.Messaging.Interfaces;

namespace SymeBex.Extras.DataRouters
{
    /// <summary>
    /// An output that the data notifications it receives are sent to.
    /// </summary>
    public interface IDataRouter : INotifiable
    {
        int Id { get; set; }

        bool IsConnected { get; }

        Task<bool> ConnectAsync();

        Task DisconnectAsync();
    }
}
