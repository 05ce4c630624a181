using System;

namespace SymeBex.Communicators.DataTypes
{
    /// <summary>
    /// A text to send and, for SendSync, how its reply begins and how long to wait for it.
    /// </summary>
    public class CommunicationData
    {
        public CommunicationData(string command, string response)
        {
            Data = command;
            Response = response;
        }

        /// <summary>
        /// Sends the query and waits up to timeout milliseconds for the reply to the command.
        /// </summary>
        public CommunicationData(string command, int timeout, string query) : this(query, command)
        {
            Timeout = TimeSpan.FromMilliseconds(timeout);
        }

        public string Data { get; }

        /// <summary>
        /// The beginning of the reply line; null takes the next line.
        /// </summary>
        public string Response { get; }

        /// <summary>
        /// How long SendSync waits; null leaves it to the communicator.
        /// </summary>
        public TimeSpan? Timeout { get; }

        public static implicit operator CommunicationData(string data) => new CommunicationData(data, null);

        public override string ToString() => Data ?? string.Empty;
    }
}
