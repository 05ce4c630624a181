/*
 * Asks a camera over ADB, at an IP address, for a tuple: type, reachable flag, serial number, ROM
 * version and generation.
 */
using System;
using System.Linq;
using System.Net;
using SymeBex.Enums;
using SymeBex.Extras.Communicators;

internal sealed partial class CameraFirmwareTool
{
	/// <summary>
	/// Ask the camera over ADB for its type, serial number, ROM version and generation
	/// </summary>
	private static Tuple<CameraType, bool, string, string, string> CheckCamera(IPAddress ip)
	{
		// On failure, the fourth item holds the error text in place of the ROM version.
		if (!ADB.EstablishConnection(ip))
			return Tuple.Create(CameraType.UnknownIvory, false, string.Empty, "Could not establish a connection", string.Empty);

		// A model name that is not a CameraType leaves cameraType at the enum's default.
		Enum.TryParse(ADB.GetProp("ro.product.model", ip), out CameraType cameraType);
		string oldIst = ADB.Shell(@"sed -n 24p /usr/www/bin/ewbms", ip).FirstOrDefault()?.TrimEnd();
		// An empty or missing line, or exactly R7, gives R7_NO_ANATOMY; any other text gives
		// R7_AUTO_SNAPS.
		string generation = string.IsNullOrEmpty(oldIst) || oldIst == "R7" ? "R7_NO_ANATOMY" : "R7_AUTO_SNAPS";

		return Tuple.Create(cameraType, true, ADB.GetProp("ro.serialno", ip), ADB.GetProp("ro.build.display.id", ip), generation);
	}
}
