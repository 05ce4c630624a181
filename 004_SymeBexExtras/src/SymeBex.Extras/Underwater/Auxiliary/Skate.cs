/*
 * Skate auxiliary device that reads its commands from the Skate help XML and parses a one-decimal
 * temperature found at the start of a reply.
 */
using SymeBex.Settings;
using SymeBex.Settings.Interfaces;
using System.Text.RegularExpressions;

namespace SymeBex.Extras.Underwater.Auxiliary
{
    public class Skate : SoldeNiaDevice
    {
        public Skate() : this(new SubCXDoc(@"Help\Skate Help.xml", false)) { }

        public Skate(ISettingsService commandLibrary) : base(commandLibrary, nameof(Skate))
        {
        }

        public override bool ConvertTemperature(string input, out decimal temp)
        {
            temp = 0;
            const string pattern = @"^\d+.\d{1}C";
            // Dropping the last character removes the trailing "C", so "23.5C" matches "23.5" and
            // parses to 23.5; the '.' matches any single character.
            var match = Regex.Match(input, pattern.Substring(0, pattern.Length-1));
            if (match.Success)
            {
                return decimal.TryParse(match.Value, out temp);
            }
            return false;
        }
    }
}
