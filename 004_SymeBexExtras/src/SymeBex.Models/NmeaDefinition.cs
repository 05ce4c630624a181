using System.Collections.Generic;

namespace SymeBex.Models
{
    /// <summary>
    /// The names of the fields that follow an NMEA sentence's header.
    /// </summary>
    public class NmeaDefinition
    {
        public NmeaDefinition(string header, IEnumerable<string> fieldNames)
        {
            Header = header;
            FieldNames = new List<string>(fieldNames);
        }

        public string Header { get; }

        public List<string> FieldNames { get; }
    }
}
