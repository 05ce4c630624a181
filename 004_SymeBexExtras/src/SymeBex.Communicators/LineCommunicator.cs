/*
 * Builds a line-based link on three hooks a subclass supplies: OpenAsync, Close and WriteAsync.
 * ConnectAsync opens the link and then sets IsConnected, and sends are refused until it is set.
 * Each send passes through one semaphore, so writes never overlap. Incoming text goes to Received,
 * which feeds it to the appender and raises DataReceived for each completed line. SendSync listens
 * on that same event to catch its reply, so a reply reaches both SendSync and every other
 * DataReceived subscriber.
 */
using SymeBex.Communicators.DataTypes;
using SymeBex.Communicators.Interfaces;
using SymeBex.Messaging.Models;
using SymeBex.Models;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace SymeBex.Communicators
{
    /// <summary>
    /// What SubCTCPClient, SubCUDP and SoldeNiaSerial share: each send goes out as Output(Prepend + data + Append),
    /// one at a time; each received line is raised as DataReceived; SendSync waits for the reply line.
    /// </summary>
    public abstract class LineCommunicator : ICommunicator
    {
        /// <summary>
        /// Lets one SendTextAsync write through at a time; a second send waits here until the first
        /// one releases it.
        /// </summary>
        private readonly SemaphoreSlim sending = new SemaphoreSlim(1);
        private bool isConnected;
        private bool isSending;

        protected LineCommunicator(DataAppender appender)
        {
            Appender = appender;
        }

        public event EventHandler<string> DataReceived;

        public event EventHandler<bool> IsConnectedChanged;

        public event EventHandler<bool> IsSendingChanged;

        public event EventHandler<NotifyEventArgs> Notify;

        public CommunicatorAddress Address { get; set; }

        public string Append { get; set; } = string.Empty;

        public string Prepend { get; set; } = string.Empty;

        public Func<string, string> Output { get; set; } = s => s;

        public bool IsConnected
        {
            get => isConnected;
            private set
            {
                // The event fires only on a real change, so setting the same value twice raises
                // nothing.
                if (isConnected != value)
                {
                    isConnected = value;
                    IsConnectedChanged?.Invoke(this, value);
                }
            }
        }

        public bool IsSending
        {
            get => isSending;
            private set
            {
                if (isSending != value)
                {
                    isSending = value;
                    IsSendingChanged?.Invoke(this, value);
                }
            }
        }

        public string Status => IsConnected ? $"Connected to {Address}" : "Disconnected";

        protected DataAppender Appender { get; }

        /// <summary>
        /// How long SendSync waits when the data does not say.
        /// </summary>
        protected virtual TimeSpan ReplyTimeout => TimeSpan.FromSeconds(2);

        public Task<bool> ConnectAsync(CommunicatorAddress address)
        {
            Address = address;
            return ConnectAsync();
        }

        /// <summary>
        /// Opens the link to Address, closing the one that is open first.
        /// </summary>
        public async Task<bool> ConnectAsync()
        {
            // A second ConnectAsync on a live link closes it first, so the disconnect notification
            // comes before the new connect.
            if (IsConnected)
                await DisconnectAsync();

            Appender.Clear();
            try
            {
                await OpenAsync();
            }
            catch (Exception e)
            {
                // A failed open leaves IsConnected false and reports the exception as an Alert
                // instead of throwing it.
                OnNotify($"Could not connect to {Address}: {e.Message}", MessageTypes.Alert);
                return false;
            }

            IsConnected = true;
            OnNotify($"Connected to {Address}");
            return true;
        }

        public Task DisconnectAsync()
        {
            // Close runs even when nothing is connected; OnClosed notifies only if the link was
            // up.
            Close();
            OnClosed();
            return Task.CompletedTask;
        }

        public Task SendAsync(CommunicationData data) => SendTextAsync(data);

        public async Task<string> SendSync(CommunicationData data)
        {
            // Continuations run asynchronously, so the awaiting caller does not resume inside the
            // DataReceived call on the receiving thread.
            var reply = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
            EventHandler<string> take = (s, line) =>
            {
                // With no Response, the first line of any kind is the reply. Otherwise the line
                // must start with Response, so "OK" takes "OK 12" but not "ok". TrySetResult
                // ignores every line after the first match.
                if (data.Response == null || line.StartsWith(data.Response, StringComparison.Ordinal))
                    reply.TrySetResult(line);
            };

            // The handler is subscribed before sending, so a reply that arrives right after the
            // write is not missed.
            DataReceived += take;
            try
            {
                if (!await SendTextAsync(data))
                    return string.Empty;

                // Empty is returned both when the send fails and when no matching line arrives
                // within data.Timeout, or within ReplyTimeout when data.Timeout is null.
                return await Task.WhenAny(reply.Task, Task.Delay(data.Timeout ?? ReplyTimeout)) == reply.Task ? reply.Task.Result : string.Empty;
            }
            finally
            {
                DataReceived -= take;
            }
        }

        protected abstract Task OpenAsync();

        protected abstract void Close();

        protected abstract Task WriteAsync(string text);

        /// <summary>
        /// Called when the link ended, by DisconnectAsync or by the far end.
        /// </summary>
        protected void OnClosed()
        {
            if (IsConnected)
            {
                IsConnected = false;
                OnNotify($"Disconnected from {Address}");
            }
        }

        /// <summary>
        /// Takes received text and raises DataReceived for each line it completes.
        /// </summary>
        protected void Received(string text)
        {
            foreach (string line in Appender.Append(text))
                OnDataReceived(line);
        }

        protected void OnDataReceived(string message) => DataReceived?.Invoke(this, message);

        protected void OnNotify(string message, MessageTypes messageType = MessageTypes.Information)
            => Notify?.Invoke(this, new NotifyEventArgs(message, messageType));

        private async Task<bool> SendTextAsync(CommunicationData data)
        {
            if (!IsConnected)
            {
                OnNotify($"Not connected: \"{data}\" was not sent", MessageTypes.Alert);
                return false;
            }

            await sending.WaitAsync();
            IsSending = true;
            try
            {
                // With Prepend "", Append "\r\n" and data text STATUS, WriteAsync receives
                // Output("STATUS\r\n").
                await WriteAsync(Output(Prepend + data + Append));
                return true;
            }
            catch (Exception e)
            {
                OnNotify($"Could not send \"{data}\": {e.Message}", MessageTypes.Alert);
                return false;
            }
            finally
            {
                // Runs on success and on failure alike, so a failed write never leaves the
                // semaphore held.
                IsSending = false;
                sending.Release();
            }
        }
    }
}
