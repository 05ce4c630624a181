using System;
using System.Threading.Tasks;

namespace SymeBex.Communicators.Interfaces
{
    public interface IMiniCommunicator<TAddress, TData, TResponse>
    {
        event EventHandler<bool> IsConnectedChanged;

        event EventHandler<bool> IsSendingChanged;

        TAddress Address { get; set; }

        /// <summary>
        /// Text added after the data of each send.
        /// </summary>
        string Append { get; set; }

        /// <summary>
        /// Text added before the data of each send.
        /// </summary>
        string Prepend { get; set; }

        /// <summary>
        /// Shapes the text of each send, after Prepend and Append are added.
        /// </summary>
        Func<string, string> Output { get; set; }

        bool IsConnected { get; }

        string Status { get; }

        Task<bool> ConnectAsync();

        Task<bool> ConnectAsync(TAddress address);

        Task DisconnectAsync();

        /// <summary>
        /// Sends the data and returns its reply, or an empty string when none came in time.
        /// </summary>
        Task<TResponse> SendSync(TData data);
    }
}
