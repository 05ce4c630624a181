using System.Collections.Generic;

namespace SymeBex.Messaging.Models
{
    /// <summary>
    /// One entry of a settings document: its text and its attributes.
    /// </summary>
    public class XInfo
    {
        public string Value { get; set; }

        public Dictionary<string, string> Attributes { get; } = new Dictionary<string, string>();
    }
}
