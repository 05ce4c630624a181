/*
 * Base for device addresses held as named string values that subclasses fill in. The indexer
 * returns an empty string for an unknown key.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace SymeBex.Models
{
    /// <summary>
    /// The named values that locate a communicator's device, such as an IP address and port or a COM port.
    /// </summary>
    public abstract class CommunicatorAddress : IEnumerable<KeyValuePair<string, string>>
    {
        protected readonly Dictionary<string, string> Values = new Dictionary<string, string>();

        public string this[string key] => Values.TryGetValue(key, out string value) ? value : string.Empty;

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => Values.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        /// <summary>
        /// Two addresses are equal when they have the same runtime type and the same key/value
        /// pairs, in any order.
        /// </summary>
        public override bool Equals(object obj)
            => obj is CommunicatorAddress other && other.GetType() == GetType() && other.Values.Count == Values.Count && !Values.Except(other.Values).Any();

        /// <summary>
        /// XOR of the pair hashes, seeded with the type's hash, ignores order and so agrees with
        /// Equals.
        /// </summary>
        public override int GetHashCode()
            => Values.Aggregate(GetType().GetHashCode(), (hash, value) => hash ^ value.GetHashCode());

        /// <summary>
        /// Joins the non-empty values with colons, in the dictionary's enumeration order.
        /// </summary>
        public override string ToString() => string.Join(":", Values.Values.Where(v => !string.IsNullOrEmpty(v)));
    }
}
