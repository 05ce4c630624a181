using System.Linq;

namespace SymeBex.Models
{
    /// <summary>
    /// Matches the NMEA sentences of a definition and names their fields: "name=value,...".
    /// </summary>
    public class NmeaMatcher : Matcher
    {
        public NmeaMatcher(NmeaDefinition definition)
        {
            this.Definition = definition;
            this.HeaderToMatch = definition.Header;
        }

        public NmeaDefinition Definition { get; }

        protected override string Select(string[] cells)
            => string.Join(",", cells.Skip(1).Select((value, i) => (i < this.Definition.FieldNames.Count ? this.Definition.FieldNames[i] : $"d{i}") + "=" + value));
    }
}
