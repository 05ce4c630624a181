using System;

namespace SymeBex.Settings
{
    /// <summary>
    /// Marks a property whose value is saved to the settings as it is set.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class Savable : Attribute
    {
        /// <summary>
        /// The name the value is saved under, when not the property's own.
        /// </summary>
        public string SaveAsName { get; set; }
    }
}
