/*
 * Sixgill camera device that loads its command library from SixgillCommands.xml under the device
 * name "Sixgill", so alternatives tagged "[Sixgill]" are the ones it uses.
 */
using SymeBex.Settings;
using SymeBex.Settings.Interfaces;
using System;

namespace SymeBex.Extras.Underwater.Cameras
{
    public class Sixgill : SoldeNiaDevice
    {
        public Sixgill() 
            : this(new SubCXDoc("SixgillCommands.xml", false), "Sixgill")
        {
        }

        public Sixgill(ISettingsService commandLibrary, string deviceName) : base(commandLibrary, deviceName)
        {
        }

        public override bool ConvertTemperature(string input, out decimal temperature)
        {
            temperature = 0;
            Console.WriteLine("Implement temperature for Sixgill");
            return false;
        }
    }
}
