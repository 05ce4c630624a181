using System;
using System.Threading.Tasks;

namespace SymeBex.Communicators.Interfaces
{
    public interface ISenderReceiver<T>
    {
        /// <summary>
        /// Raised with each message received.
        /// </summary>
        event EventHandler<string> DataReceived;

        Task SendAsync(T data);
    }
}
