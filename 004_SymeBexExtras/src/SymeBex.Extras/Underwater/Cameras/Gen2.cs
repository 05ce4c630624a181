/*
 * Gen2 camera device that loads its command library from Gen2Commands.xml and pulls a whole-number
 * temperature from replies containing "Temp:".
 */
using System.Text.RegularExpressions;
using SymeBex.Settings;
using SymeBex.Settings.Interfaces;

namespace SymeBex.Extras.Underwater.Cameras
{
    public class Gen2 : SoldeNiaDevice
    {
        /// <summary>
        /// The device name selects which "[name]" tagged alternatives the base class uses for each
        /// command.
        /// </summary>
        public Gen2() : this("1CamAlpha") { }

        public Gen2(string deviceName) : this(new SubCXDoc("Gen2Commands.xml", false), deviceName)
        {

        }

        public Gen2(ISettingsService commandLibrary, string deviceName) : base(commandLibrary, deviceName)
        {

        }

        public override bool ConvertTemperature(string input, out decimal temp)
        {
            temp = 0;
            // Example: "Temp:31" yields 31; text without "Temp:" followed by digits returns false
            // with 0.
            var match = Regex.Match(input, @"Temp:\d+");
            if (match.Success)
            {
                return decimal.TryParse(Regex.Match(match.Value, @"\d+").Value, out temp);
            }

            return false;
        }
    }
}
