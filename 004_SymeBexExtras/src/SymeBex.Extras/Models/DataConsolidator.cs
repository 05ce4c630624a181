using System;
using System.Collections.ObjectModel;
using System.Linq;
using SymeBex.Models;

namespace SymeBex.Extras.Models
{
    /// <summary>
    /// Joins the NMEA sentences matched on the inputs into one record, whose header names their fields.
    /// </summary>
    public class DataConsolidator
    {
        public DataConsolidator()
        {
            this.NmeaMatchers.CollectionChanged += (_, e) =>
            {
                foreach (NmeaMatcher matcher in e.NewItems ?? new NmeaMatcher[0])
                    this.DefinitionChanged?.Invoke(this, matcher.Definition);

                this.HeaderChanged?.Invoke(this, this.Header);
            };
        }

        /// <summary>
        /// Raised with the definition of each matcher that joins.
        /// </summary>
        public event EventHandler<NmeaDefinition> DefinitionChanged;

        public event EventHandler<string> HeaderChanged;

        public ObservableCollection<NmeaMatcher> NmeaMatchers { get; } = new ObservableCollection<NmeaMatcher>();

        public string Header => string.Join(",", this.NmeaMatchers.SelectMany(m => m.Definition.FieldNames));
    }
}
