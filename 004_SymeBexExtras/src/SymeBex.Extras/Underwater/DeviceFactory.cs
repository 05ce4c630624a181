/*
 * Turns a device name into a SoldeNiaDevice: the listed camera names become Gen2 objects, three
 * names get their own types, and any name not listed falls back to a Gen2 built with "1CamMk5".
 */
using SymeBex.Extras.Underwater;
using SymeBex.Extras.Underwater.Auxiliary;
using SymeBex.Extras.Underwater.Cameras;
using System;

namespace SymeBex.Extras.Underwater
{
	public class DeviceFactory
	{
		public static SoldeNiaDevice GetDevice(string deviceName)
		{
			SoldeNiaDevice device;

			switch (deviceName)
			{
				case "1Cam Alpha":
				case "1Cam Mk5":
				case "1Cam 3D":
				case "1Cam Alpha Plus":
				case "1Cam Lite":
				case "1Cam 4K":
				case "1Cam Mk6":
				case "Sculpin":
				case "Chimaera":
				case "ChimaeraMkII":
					// Spaces are removed before the name is passed on, so "1Cam Alpha Plus"
					// becomes "1CamAlphaPlus".
					device = new Gen2(deviceName.Replace(" ", ""));
					break;
				case "1Cam":
					throw new NotImplementedException("Need to create Gen1");
				case "Aquorea":
					device = new Aquorea();
					break;
				case "Skate":
					device = new Skate();
					break;
				case "Sixgill":
					device = new Sixgill();
					break;
				default:
					device = new Gen2("1CamMk5");
					break;
			}

			return device;
		}
	}
}
