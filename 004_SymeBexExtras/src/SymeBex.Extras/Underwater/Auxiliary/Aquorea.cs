/*
 * Aquorea auxiliary device that reads its commands from the Aquorea help XML and pulls a
 * whole-number temperature out of device replies.
 */
using SymeBex.Settings;
using SymeBex.Settings.Interfaces;
using System.Text.RegularExpressions;

namespace SymeBex.Extras.Underwater.Auxiliary
{
    public class Aquorea : SoldeNiaDevice
    {
        public Aquorea() : this(new SubCXDoc(@"Help\Aquorea Help.xml", false)) { }

        public Aquorea(ISettingsService commandLibrary) : base(commandLibrary, nameof(Aquorea))
        {

        }

        public override bool ConvertTemperature(string input, out decimal temp)
        {
            temp = 0;
            // Example: "Temp=27" yields 27; "Temp=27.5" yields 27, since only the digits right
            // after '=' are kept.
            var match = Regex.Match(input, @"Temp=\d+");
            if (match.Success)
            {
                return decimal.TryParse(Regex.Match(match.Value, @"\d+").Value, out temp);
            }
            return false;
        }
    }
}
