/*
 * Observable name/value pair for one NMEA field. The constructor sets the fields directly, so only
 * later changes raise PropertyChanged, and assigning an equal value raises nothing.
 */
using SymeBex.Extras;

namespace SymeBex.Models
{
    /// <summary>
    /// A named field of an NMEA sentence and its value.
    /// </summary>
    public class NmeaField : ObservableObject
    {
        private string name;
        private string value;

        public NmeaField(string name, string value)
        {
            this.name = name;
            this.value = value;
        }

        public string Name
        {
            get => this.name;
            set => this.Set(nameof(this.Name), ref this.name, value);
        }

        public string Value
        {
            get => this.value;
            set => this.Set(nameof(this.Value), ref this.value, value);
        }
    }
}
