/*
 * Replays timestamped rows from a data file as if they were arriving from a device. DataFileReader
 * events set a file address and start sending when files change, and reset the playback position
 * to the first timestamp once parsing is done. ConnectAsync reads the file at the address into
 * Data and merges rows that share a timestamp. While IsSending is on, each SecondsChanged tick
 * from the ISecondCounter emits the first key found after the playback position, through
 * CurrentData_Changed and DataReceived. The position then moves to the first timestamp plus the
 * elapsed seconds. Sending commands is not supported.
 */
using SymeBex.Communicators.DataTypes;
using SymeBex.Communicators.Interfaces;
using SymeBex.Messaging.Models;
using SymeBex.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace SymeBex.Extras.Communicators
{
    public class DataFileCommunicator : ICommunicator
    {
        private Models.DataFileReader reader;
        private Interfaces.ISecondCounter counter;
        private CommunicatorAddress address;
        /// <summary>
        /// MaxValue acts as "not positioned": no key is later than it, so ticks emit nothing until
        /// parsing or connecting moves previousTime.
        /// </summary>
        private DateTime firstTime = DateTime.MaxValue, previousTime = DateTime.MaxValue;
        private bool isConnected = false, isSending = false;
        private string append = string.Empty, prepend = string.Empty;
        private Func<string, string> output = null;

        public event EventHandler<KeyValuePair<DateTime, IList<string>>> CurrentData_Changed;

        public DataFileCommunicator(Models.DataFileReader reader, Interfaces.ISecondCounter counter = null)
        {
            this.reader = reader;
            this.counter = counter;
            Data = new Dictionary<DateTime, IList<string>>();
            reader.FilesChanged += Reader_FilesChanged;
            reader.Parsed += Reader_Parsed;
            if (counter != null) counter.SecondsChanged += Counter_SecondsChanged;
        }

        public Interfaces.ISecondCounter Counter
        {
            get => counter;
            set
            {
                if(counter != value)
                {
                    if (counter != null) counter.SecondsChanged -= Counter_SecondsChanged;
                    counter = value;
                    if (counter != null) counter.SecondsChanged += Counter_SecondsChanged;
                }
            }
        }

        private void Counter_SecondsChanged(object sender, double e)
        {
            // Ticks are ignored unless sending is on and there are rows to replay.
            if (!IsSending || Reader == null || Data == null || Data.Count == 0) return;

            // The lookup follows the dictionary's enumeration order and returns default(DateTime)
            // when no key is later. In that case the position is not advanced, so playback holds
            // at the end.
            var current = Data.Keys.FirstOrDefault(d => d > previousTime);
            if (current == default(DateTime)) return;
            // The event carries the playback position as its key, not the timestamp of the row
            // that was found.
            CurrentData_Changed?.Invoke(this, new KeyValuePair<DateTime, IList<string>>(previousTime, Data[current]));
            DataReceived?.Invoke(this, string.Join(",", Data[current]));
            // For example, with a first timestamp of 10:00:00 and e = 3, the next tick looks for
            // the first key after 10:00:03.
            previousTime = firstTime + TimeSpan.FromSeconds(e);
        }

        private void Reader_Parsed(object sender, object e)
        {
            // Both the start and the current position are set to the first key enumerated, which
            // rewinds playback.
            if ((Data?.Count ?? 0) > 0) firstTime = previousTime = Data.First().Key;
        }

        private void Reader_FilesChanged(object sender, IEnumerable<System.IO.FileInfo> e)
        {
            // Only the first file is used. An empty list yields a FileAddress built from null. The
            // file is not read here; ConnectAsync does that.
            Address = new FileAddress(e.FirstOrDefault()?.FullName);
            StartSending();
        }

        /// <summary>
        /// Returns false without a counter. Otherwise it returns true, whether sending was already
        /// on or has just been started.
        /// </summary>
        public bool? StartSending()
        {
            if (counter == null) return false;
            if (IsSending) return IsSending;
            IsSending = true;
            return true;
        }

        /// <summary>
        /// Every path returns false: false for no counter, false when already stopped, and false
        /// after stopping.
        /// </summary>
        public bool? StopSending()
        {
            if (counter == null) return false;
            if (!IsSending) return IsSending;
            IsSending = false;
            return false;
        }

        public IDictionary<DateTime, IList<string>> Data { get; private set; }

        public bool IsConnected
        {
            get => isConnected;
            set
            {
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
            set
            {
                if (isSending != value)
                {
                    isSending = value;
                    IsSendingChanged?.Invoke(this, value);
                }
            }
        }

        public string Append
        {
            get => append;
            set
            {
                if (append != value) append = value;
            }
        }

        public string Prepend
        {
            get => prepend;
            set
            {
                if (prepend != value) prepend = value;
            }
        }

        public Func<string, string> Output
        {
            get => output;
            set
            {
                if (output != value) output = value;
            }
        }

        public CommunicatorAddress Address
        {
            get => address;
            set
            {
                // A value that is not a FileAddress, including null, is silently ignored, so the
                // previous address stays in place.
                if (address != value)
                {
                    if (value is FileAddress)
                    {
                        address = value;
                    }
                }
            }
        }

        public Models.DataFileReader Reader
        {
            get => reader;
        }

        public event EventHandler<bool> IsConnectedChanged;
        public event EventHandler<bool> IsSendingChanged;
        public event EventHandler<string> DataReceived;
        public event EventHandler<NotifyEventArgs> Notify;

        /// <summary>
        /// Reads the address's "FileName" entry, so Status is only meaningful after a FileAddress
        /// has been set.
        /// </summary>
        public string Status => IsConnected ? $"Connected to {address["FileName"]} and {(IsSending ? "Sending" : "Not Sending")}" : "Disconnnected";

        public async Task DisconnectAsync()
        {
            // Resetting to MaxValue makes later ticks emit nothing. IsSending itself is left
            // unchanged.
            previousTime = DateTime.MaxValue;
            IsConnected = false;
            Data.Clear();
        }

        public async Task<bool> ConnectAsync()
        {
            if (address == null || !(address is FileAddress))
            {
                return false;
            }
            // The position is taken from the old data before it is cleared. If Data is already
            // empty it becomes default(DateTime), so every key counts as later.
            previousTime = Data.Keys.FirstOrDefault();
            Data.Clear();
            try
            {
                // Reading runs on the thread pool. Any exception returns false and leaves Data
                // cleared and IsConnected unchanged.
                var collection = await Task.Run(() => Reader.Read(new System.IO.FileInfo(address["FilePath"])));
                AddData(collection);
            }
            catch 
            {
                return false;
            }
            IsConnected = true;
            return true;
        }

        /// <summary>
        /// Rows with a timestamp already present are merged into the existing list. For example,
        /// (t, [a]) followed by (t, [b]) leaves Data[t] = [a, b].
        /// </summary>
        private void AddData(IEnumerable<(DateTime, IList<string>)> collection)
        {
            foreach (var c in collection)
            {
                if (Data.ContainsKey(c.Item1))
                {
                    foreach (var f in c.Item2)
                    {
                        Data[c.Item1].Add(f);
                    }
                }
                else
                {
                    Data[c.Item1] = c.Item2;
                }
            }
        }

        public Task<bool> ConnectAsync(CommunicatorAddress address)
        {
            // A non-file address is ignored, and the connection then uses whatever address was set
            // before.
            if (address is FileAddress) Address = address;
            return ConnectAsync();
        }

        public async Task SendAsync(CommunicationData data)
        {
            throw new NotSupportedException();
        }

        public Task<string> SendSync(CommunicationData data)
        {
            throw new NotSupportedException();
        }

        public override string ToString() => "From Data File";
    }
}
