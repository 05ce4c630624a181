/*
 * Pushes updates to a Rayfin camera over ADB: a full OTA ROM package, an app APK with its native
 * libraries, a whole app folder, or microcontroller firmware flashed by a Python script on the
 * camera. Each public method first checks that the local file or folder exists, then connects with
 * ADB.EstablishConnection. A refused connection becomes a WebException, and any other connection
 * error becomes an InvalidOperationException. The ROM path runs the private helpers in a fixed
 * order: format storage if needed, push update.zip, compare certificates, write recovery commands,
 * remove installed apps, then reboot into recovery.
 */
using SymeBex.Enums;
using SymeBex.Extras.Communicators;
using SymeBex.Helpers;
using System;
using System.IO;
using System.Linq;
using System.Net;

namespace SymeBex.Extras.Updaters
{
    public static class RayfinUpdater
	{
		/// <summary>
		/// Expected md5sum hash of /cache/recovery/command after CacheCommandsForCamera writes it;
		/// any other hash aborts the ROM update.
		/// </summary>
		private static readonly string CorrectCommandChecksum = "2bea08ed9932d195b28d307ea56306bc";

		/// <summary>
		/// Order matters here: CheckSignature reads update.zip from the media mount, so Transfer
		/// must finish first. The recovery command file must also exist before "reboot recovery"
		/// runs.
		/// </summary>
		public static void UpdateRayfinRom(string model, IPAddress address, Action formatRequiredWarning, FileInfo otaUpdatePackage)
		{
			if (!otaUpdatePackage.Exists)
			{
				Console.WriteLine("Update package missing -> " + otaUpdatePackage.FullName);

				throw new InvalidDataException("Update package can't be found at -> " + otaUpdatePackage.FullName);
			}

			try
			{
				if (!ADB.EstablishConnection(address))
				{
					Console.WriteLine("Could not connect, could be offline?");
					throw new WebException($"Can't connect to the {model} at the following address -> {address}");
				}
			}
			catch (Exception e)
			{
				// The WebException thrown inside the try lands in this same catch, so it is
				// rethrown unchanged; any other failure is reported as InvalidOperationException.
				if (e is WebException)
				{
					throw;
				}

				Console.WriteLine("Could not connect to camera, is " + model + " Control Software installed?");
				throw new InvalidOperationException("Could not connect to camera, is " + model + " Control Software installed?");
			}

			// Step 1. Get the camera ready
			CleanupStorage(address, formatRequiredWarning);

			// Step 2. Transfer
			try
			{
				Transfer(address, otaUpdatePackage);
			}
			catch (Exception e)
			{
				throw e;
			}

			// Step 3. Authenticate
			CheckSignature(address);

			// Step 4. Cache the update commands
			CacheCommandsForCamera(address);

			// Cleanup
			RemoveApps(address);

			// Done
			Console.WriteLine("\nThe camera is rebooting now and should begin updating itself when it turns back on.  This process typically takes around 3-5 minutes, if the process takes longer than 15 minutes please contact support@vendor.example for assistance.  Do not unplug or remove power during the update process as this can render the camera inoperable.");
			// Android recovery reads /cache/recovery/command on this boot, which is what makes it
			// install /sdcard/update.zip.
			ADB.Shell("reboot recovery", address);
		}

		/// <summary>
		/// Removes the old app folders, extracts the APK locally to reach its arm64-v8a libraries,
		/// and pushes both the APK and that library folder into /system/priv-app/Rayfin. It then
		/// optionally reboots and deletes the extracted folder.
		/// </summary>
		public static void UpdateRayfinApp(string model, IPAddress address, FileInfo apk, bool restart = true)
		{
			if (!apk.Exists)
			{
				Console.WriteLine("APK missing -> " + apk.FullName);

				throw new InvalidDataException("APK can't be found at -> " + apk.FullName);
			}

			// clean out the old apps
			RemoveApps(address);

			var appName = "Rayfin";
			var apkName = "SoldeNia.Rayfin.apk";

			try
			{
				if (!ADB.EstablishConnection(address))
				{
					Console.WriteLine("Could not connect, could be offline?");
					throw new WebException($"Can't connect to the {model} at the following address -> {address}");
				}
			}
			catch (Exception e)
			{
				if (e is WebException)
				{
					throw;
				}

				Console.WriteLine("Could not connect to camera, is " + model + " Control Software installed?");
				throw new InvalidOperationException("Could not connect to camera, is " + model + " Control Software installed?");
			}

			// unzip the apk
			var apkDir = new DirectoryInfo(Path.Combine(apk.DirectoryName, "ApkExtract"));
			// An APK is a zip archive, so extracting it into an ApkExtract folder beside it
			// exposes its lib tree.
			Zip.UnzipFile(apk, apkDir, true);

			// Only the arm64-v8a library folder is used, and it is pushed to lib/arm64 on the
			// camera. An APK without that folder stops here, before anything is pushed.
			var lib = new DirectoryInfo(Path.Combine(apkDir.FullName, "lib", "arm64-v8a"));
			if (!Directory.Exists(lib.FullName))
			{
				Console.WriteLine("Could not find libraries in APK");
				throw new InvalidOperationException("Could not find libraries folder in the APK");
			}

			// Step 3. Copy the file
			Console.WriteLine("Transferring APK to the camera...");

			var remoteapk = "/system/priv-app/" + appName + "/" + apkName;
			var remotelib = "/system/priv-app/" + appName + "/lib/arm64";

			try
			{
				// update the apk and lib
				ADB.SecurePush(apk, remoteapk, address);
				ADB.SecurePush(lib, remotelib, address);
			}
			catch (Exception e)
			{
				Console.WriteLine("File transfer failed -> " + e.Message);
				throw e;
			}

			// The ApkExtract folder is deleted after this block whether or not restart is set; an
			// exception earlier leaves it on disk.
			if (restart)
			{
				// Reset
				ADB.Reboot(address);
				Console.WriteLine("The update has been installed.  The camera is restarting.");
			}

			// cleanup
			Directory.Delete(apkDir.FullName, true);
		}

		/// <summary>
		/// Pushes a local folder to /system/priv-app under its own name, so a folder called
		/// Rayfin.Micro lands at /system/priv-app/Rayfin.Micro. Unlike the APK path, it does not
		/// call RemoveApps first.
		/// </summary>
		public static void UpdateRayfinDir(string model, IPAddress address, DirectoryInfo dir, bool restart = true)
		{
			if (!dir.Exists)
			{
				Console.WriteLine("Directory does not exist -> " + dir.FullName);

				throw new InvalidDataException("Directory does not exist -> " + dir.FullName);
			}

			try
			{
				if (!ADB.EstablishConnection(address))
				{
					Console.WriteLine("Could not connect, could be offline?");
					throw new WebException($"Can't connect to the {model} at the following address -> {address}");
				}
			}
			catch (Exception e)
			{
				if (e is WebException)
				{
					throw;
				}

				Console.WriteLine("Could not connect to camera, is " + model + " Control Software installed?");
				throw new InvalidOperationException("Could not connect to camera, is " + model + " Control Software installed?");
			}

			Console.WriteLine("Transferring files to the camera...");

			var dst = "/system/priv-app/" + dir.Name;

			try
			{
				ADB.SecurePush(dir, dst, address);
			}
			catch (Exception e)
			{
				Console.WriteLine("File transfer failed -> " + e.Message);
				throw e;
			}

			if (restart)
			{
				// Reset
				ADB.Reboot(address);
				Console.WriteLine("The update has been installed.  The camera is restarting.");
			}
		}

		public static void UpdateRayfinFirmware(string model, IPAddress address, FileInfo firmware)
		{
			if (!firmware.Exists)
			{
				Console.WriteLine("Firmware missing -> " + firmware.FullName);

				throw new InvalidDataException("Firmware can't be found at -> " + firmware.FullName);
			}

			try
			{
				if (!ADB.EstablishConnection(address))
				{
					Console.WriteLine("Could not connect, could be offline?");
					throw new WebException($"Can't connect to the {model} at the following address -> {address}");
				}
			}
			catch (Exception e)
			{
				if (e is WebException)
				{
					throw;
				}

				Console.WriteLine("Could not connect to camera, is " + model + " Control Software installed?");
				throw new InvalidOperationException("Could not connect to camera, is " + model + " Control Software installed?");
			}

			Console.WriteLine("Transferring firmware to the camera...");

			// Step 3. Copy the file
			var dst = "/data/local/tmp/firmware.hex";

			try
			{
				ADB.SecurePush(firmware, dst, address);
			}
			catch (Exception e)
			{
				Console.WriteLine("File transfer failed -> " + e.Message);
				throw e;
			}

			// The trailing & runs the script in the background. Whatever lines Shell returns are
			// scanned for the bootloader error text.
			var check = ADB.Shell($"python3 /system/subcimaging/python/update_firmware.py {dst} &", address);

			// check if there was an error
			if (check.Any(r => r.Contains("could not detect teensy in bootloader mode")))
			{
				// A bootloader failure is only logged; the method returns normally without
				// throwing.
				Console.WriteLine("Teensy failed to start in bootloader mode.  Update aborted.");
			}
			else
			{
				Console.WriteLine("Your camera is updating its firmware now and will reboot when finished.  The entire process should take less than a couple of minutes, if it takes longer than 5 minutes feel free to contact support@vendor.example for assistance.");
			}
		}

		/// <summary>
		/// Works like UpdateRayfinFirmware, except it first pushes update_firmware_internal.py from
		/// the application's base directory and then runs that copy.
		/// </summary>
		public static void UpdateRayfinFirmwareInternal(string model, IPAddress address, FileInfo firmware)
		{
			if (!firmware.Exists)
			{
				Console.WriteLine("Firmware missing -> " + firmware.FullName);

				throw new InvalidDataException("Firmware can't be found at -> " + firmware.FullName);
			}

			try
			{
				if (!ADB.EstablishConnection(address))
				{
					Console.WriteLine("Could not connect, could be offline?");
					throw new WebException($"Can't connect to the {model} at the following address -> {address}");
				}
			}
			catch (Exception e)
			{
				if (e is WebException)
				{
					throw;
				}

				Console.WriteLine("Could not connect to camera, is " + model + " Control Software installed?");
				throw new InvalidOperationException("Could not connect to camera, is " + model + " Control Software installed?");
			}

			// Step 3. Copy the script and hex file
			var dir = AppDomain.CurrentDomain.BaseDirectory ?? "";
			var localpy = Path.Combine(dir, "update_firmware_internal.py");
			var remotepy = "/system/subcimaging/python/update_firmware_internal.py";
			
			if (!File.Exists(localpy))
			{
				// Checked before any push, so a missing local script leaves the camera unchanged.
				throw new ApplicationException("Firmware update script not found");
			}

			ADB.SecurePush(new FileInfo(localpy), remotepy, address);

			var dst = "/data/local/tmp/firmware.hex";

			try
			{
				ADB.SecurePush(firmware, dst, address);
			}
			catch (Exception e)
			{
				Console.WriteLine("File transfer failed -> " + e.Message);
				throw e;
			}

			var check = ADB.Shell($"python3 {remotepy} {dst} &", address);

		
			// check if there was an error
			if (check.Any(r => r.Contains("could not detect teensy in bootloader mode")))
			{
				Console.WriteLine("Teensy failed to start in bootloader mode.  Update aborted.");
			}
			else
			{
				Console.WriteLine("Your camera is updating its firmware now.");
			}
		}

		/// <summary>
		/// Deletes the three app folders under /system/priv-app. Both the ROM path and the APK path
		/// call it.
		/// </summary>
		private static void RemoveApps(IPAddress address)
        {
			ADB.Shell("rm -r /system/priv-app/Rayfin", address, 2000);
			ADB.Shell("rm -r /system/priv-app/Rayfin.Micro", address, 2000);
			ADB.Shell("rm -r /system/priv-app/Viperfish", address, 2000);
		}

		/// <summary>
		/// Extracts testkey.x509.pem from the camera's otacerts.zip and
		/// META-INF/com/android/otacert from the pushed update.zip, each printed by busybox unzip
		/// -p. The two outputs must match element for element. A mismatch throws, which stops the
		/// update before the recovery commands are written.
		/// </summary>
		private static void CheckSignature(IPAddress address)
		{
			// Step 1. Validate the signature on the package matches the installed certificate
			Console.WriteLine("Checking update signature...");
			// prepare zip
			ADB.Shell("mkdir -p /data/local/tmp/certs", address);
			// The certificate zip is copied to a temp folder and made readable before unzipping.
			// The temp folder is removed once the installed certificate has been read.
			ADB.Shell("cp /system/etc/security/otacerts.zip /data/local/tmp/certs/certs.zip", address);
			ADB.Shell("chmod 666 /data/local/tmp/certs/certs.zip", address);

			// currently installed cert
			var installedCert = ADB.ShellRaw(address, @"/system/subcimaging/bin/busybox unzip -p /data/local/tmp/certs/certs.zip testkey.x509.pem");
			ADB.Shell("rm -r /data/local/tmp/certs", address);
		
			// cert in the package
			var packageCert = ADB.ShellRaw(address, $@"/system/subcimaging/bin/busybox unzip -p /mnt/media_rw/$(ls /mnt/media_rw)/update.zip META-INF/com/android/otacert");


			// check it
			if (installedCert.SequenceEqual(packageCert))
			{
				Console.WriteLine("Certificate validated");
			}
			else
			{
				Console.WriteLine("Update package failed signature verification.");
				throw new InvalidDataException("Could not install, the update package is corrupt");
			}
		}

		private static void Transfer(IPAddress address, FileInfo updatePackage)
		{
			Console.WriteLine("Transferring update to the camera...\n");

			// Step 3. Copy the file
			try
			{
				// The package always lands as update.zip at the public storage mount point, which
				// is where CheckSignature and the recovery command look for it.
				var updatePath = ADB.GetMountPoint(address, RayfinExternalStorageType.Public) + "/update.zip";

				ADB.SecurePush(updatePackage, updatePath, address);
			}
			catch (Exception e)
			{
				Console.WriteLine("File transfer failed -> " + e.Message);
				throw e;
			}
		}

		private static void CleanupStorage(IPAddress address, Action formatRequiredWarning)
		{
			Console.WriteLine("Checking storage");
			// Only exFAT skips formatting. Any other reported type triggers the warning callback,
			// then a format to exFAT.
			if (!ADB.GetStorageType(address).Equals(RayfinExternalStorageType.exFAT))
			{
				try
				{
					// An exception from the callback is logged and rethrown, so FormatMedia never
					// runs. This is how a caller can refuse the format.
					formatRequiredWarning();
				}
				catch (Exception e)
				{
					Console.WriteLine("Could not continue -> " + e.Message);
					throw e;
				}

				try
				{
					Console.WriteLine("Formatting media, this can take up to 3 minutes to complete.");
					ADB.FormatMedia(address, RayfinExternalStorageType.exFAT);
				}
				catch (Exception e)
				{
					Console.WriteLine("Formating failed ->  " + e.Message);
					throw e;
				}
			}
			else
			{
				Console.WriteLine("Correct filesystem type detected, no format is required.");
			}
		}

		/// <summary>
		/// The first echo uses &gt; to replace any earlier contents, and the second uses &gt;&gt;
		/// to append. The file therefore holds the update_package line followed by reboot.
		/// </summary>
		private static void CacheCommandsForCamera(IPAddress address)
		{
			Console.WriteLine("Caching update commands");
			// step 2. create the commands
			ADB.Shell("echo '--update_package=/sdcard/update.zip' > /cache/recovery/command", address);
			ADB.Shell("echo 'reboot' >> /cache/recovery/command", address);

			// Step 3. Validate the commands are valid and the file path is as intended
			try
			{
				// md5sum prints the hash and then the path, so the first space-separated piece is
				// the hash. If Shell returns no lines, checksum is null and the Equals call
				// throws, which the catch reports like a mismatch.
				var checksum = ADB.Shell("md5sum /cache/recovery/command", address).FirstOrDefault()?.Split(' ').First();

				if (!checksum.Equals(CorrectCommandChecksum))
				{
					Console.WriteLine("Command cache has incorrect checksum.");
					throw new InvalidDataException("Command cache has incorrect checksum.");
				}

				Console.WriteLine("Commands sent successfully");
			}
			catch (Exception e)
			{
				Console.WriteLine("Update commands failed -> " + e.Message);
				throw e;
			}
		}
	}
}
