using System.Collections.Generic;
using SymeBex.Interfaces;
using SymeBex.Messaging.Models;
using SymeBex.Settings.Interfaces;

namespace SymeBex.SubCUI.Models
{
    /// <summary>
    /// Loads the dive log's tags kept under a key: each element's Name attribute, else its text, with its text.
    /// </summary>
    public class TagLoader : ILoader<Dictionary<string, string>, string>
    {
        private readonly ISettingsService settings;

        public TagLoader(ISettingsService settings)
        {
            this.settings = settings;
        }

        public Dictionary<string, string> Load(string key)
        {
            var tags = new Dictionary<string, string>();
            // Keyed by the Name attribute when present, else by the text; a later tag with the
            // same key replaces the earlier one.
            foreach (XInfo tag in settings.LoadAll(key))
                tags[tag.Attributes.TryGetValue("Name", out string name) ? name : tag.Value] = tag.Value;
            return tags;
        }
    }
}
