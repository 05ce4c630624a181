/*
 * Listens to one communicator's DataReceived and passes a line on as a Data notification only when
 * the matcher returns non-empty text for it. Each passed line is looked up by its first field
 * among the NMEA definitions. An unknown header that starts with $ gets generated field names, is
 * added to the list and is announced through NmeaDefinitionChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using SymeBex.Communicators.Interfaces;
using SymeBex.Interfaces;
using SymeBex.Messaging.Interfaces;
using SymeBex.Messaging.Models;
using SymeBex.Models;

namespace SymeBex.Extras.Communicators
{
    /// <summary>
    /// An input communicator whose lines are passed on as data only when its matcher matches them,
    /// an NMEA sentence with its fields named by the definition of its header (a new header gets a new definition).
    /// </summary>
    public class FilteredCommunicator : ObservableObject, INotifier
    {
        private ICommunicator communicator;
        private IMatcher matcher;
        private List<NmeaDefinition> defs = new List<NmeaDefinition>();
        private int id;

        [JsonConstructor]
        public FilteredCommunicator(ICommunicator communicator, IMatcher matcher, IEnumerable<NmeaDefinition> defs, int id)
        {
            this.Communicator = communicator;
            this.Matcher = matcher;
            this.Id = id;
            SetDefs(defs);
        }

        public event EventHandler<NotifyEventArgs> Notify;

        public event EventHandler MatcherChanged;

        public event EventHandler<NmeaDefinition> NmeaDefinitionChanged;

        public int Id
        {
            get => this.id;
            set => this.Set(nameof(this.Id), ref this.id, value);
        }

        public ICommunicator Communicator
        {
            get => this.communicator;
            set
            {
                // The old communicator is unhooked before the swap, so a replaced communicator
                // stops feeding this filter and no handler is added twice.
                if (this.communicator != null)
                    this.communicator.DataReceived -= Communicator_DataReceived;
                this.Set(nameof(this.Communicator), ref this.communicator, value);
                if (this.communicator != null)
                    this.communicator.DataReceived += Communicator_DataReceived;
            }
        }

        public IMatcher Matcher
        {
            get => this.matcher;
            set
            {
                // MatcherChanged fires only when Set reports that the value changed.
                if (this.Set(nameof(this.Matcher), ref this.matcher, value))
                    this.MatcherChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// ToList copies the sequence, so definitions added later go into this object's own list
        /// and not into the caller's.
        /// </summary>
        public void SetDefs(IEnumerable<NmeaDefinition> defs) => this.defs = defs?.ToList() ?? new List<NmeaDefinition>();

        public override string ToString() => $"{this.Id}: {this.Communicator}";

        private void Communicator_DataReceived(object sender, string line)
        {
            string match = this.Matcher?.Parse(line);
            if (string.IsNullOrEmpty(match))
                return;

            // The line "$GPGGA,12,34" splits into three cells, and cells[0], "$GPGGA", is the
            // header that is looked up.
            string[] cells = line.Trim().Split(',');
            NmeaDefinition definition = this.defs.FirstOrDefault(d => d.Header == cells[0]);
            if (definition == null && cells[0].StartsWith("$"))
            {
                // Fields are named by their position, so two data cells give d0 and d1.
                definition = new NmeaDefinition(cells[0], cells.Skip(1).Select((_, i) => $"d{i}"));
                this.defs.Add(definition);
                this.NmeaDefinitionChanged?.Invoke(this, definition);
            }

            // A line that has a definition is passed on as the NmeaMatcher's parse of it;
            // otherwise the matcher's own result is passed on.
            this.Notify?.Invoke(this, new NotifyEventArgs(definition == null ? match : new NmeaMatcher(definition).Parse(line), MessageTypes.Data));
        }
    }
}
