using System;

namespace SymeBex.Communicators.DataTypes
{
    /// <summary>
    /// A text to send and, for SendSync, how its reply begins and how long to wait for it.
    /// </summary>
    public class CommunicationData
    {
        /// <summary>
        /// Timeout stays null here, so SendSync uses the communicator's own timeout.
        /// </summary>
        public CommunicationData(string command, string response)
        {
            Data = command;
            Response = response;
        }

        /// <summary>
        /// Sends the query and waits up to timeout milliseconds for the reply that begins with response.
        /// </summary>
        public CommunicationData(string response, int timeout, string query) : this(query, response)
        {
            // Here the response comes first and the query last, which is the reverse of the
            // two-argument constructor.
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

        /// <summary>
        /// A bare string becomes a command with no expected reply text, so the next line answers
        /// it.
        /// </summary>
        public static implicit operator CommunicationData(string data) => new CommunicationData(data, null);

        public override string ToString() => Data ?? string.Empty;
    }
}
