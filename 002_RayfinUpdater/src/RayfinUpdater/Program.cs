/*
 * Command-line tool that sends update packages to a camera over the network. Main reads the target
 * version from a file beside the executable and sorts the arguments into an IP address and a list
 * of package files or folders. When no address is given, it runs three discovery methods in
 * parallel, shows the cameras it found in a table and asks the user to pick one. Each package is
 * then sent according to its type, and zip-based ROM packages are first checked against the
 * camera's detected type and build. Static fields carry the chosen address, discovery results and
 * key-press state between Main and the helpers, and Close can end the process from anywhere.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using SymeBex.Droid;
using SymeBex.Enums;
using SymeBex.Extras.Communicators;
using SymeBex.Extras.Updaters;
using SymeBex.Helpers;
using SymeBex.Models;
using SymeBex.Networking;
using SymeBex.Zeroconf;

internal sealed partial class CameraFirmwareTool
{
	/// <summary>
	/// Used only on Windows, where Main passes 3 (SW_MAXIMIZE) to maximize the console window.
	/// </summary>
	[DllImport("user32.dll", EntryPoint = "ShowWindow")]
	public static extern bool ShowWindow(IntPtr hwnd, Int32 nCmdShow);

	public CameraFirmwareTool()
	{

	}

	/// <summary>
	/// Filled by BrowseForCameras and then sorted; the user's menu choice N selects Cameras[N - 1].
	/// </summary>
	private static List<CameraInfo> Cameras = new List<CameraInfo>();
	/// <summary>
	/// Set from the command line; if several arguments parse as addresses, the last one wins.
	/// </summary>
	private static IPAddress? Ip = null;
	/// <summary>
	/// Becomes true once all three discovery tasks have reported completion, which ends the search
	/// loop.
	/// </summary>
	private static bool Exit = false;
	/// <summary>
	/// Replaced in Main by the contents of latest.rayfin, and again for each ROM package by that
	/// package's description.
	/// </summary>
	private static string rayfinvers = "R7";
	/// <summary>
	/// Set by ESC during the search or detail phases, or when the peer-to-peer browser returns its
	/// single "Skipped" entry. It is reset between those two phases.
	/// </summary>
	private static bool EscapePressed = false;
	private static bool Browsed = false;
	private static bool SilentScan = false;
	private static IPAddress? UserIp = null;
	private static int MessageWidth = 80;
	/// <summary>
	/// 40000 ms (40 s), started only around discovery; if it elapses, the handler in Main closes
	/// the process with code 1.
	/// </summary>
	private static System.Timers.Timer Timer = new System.Timers.Timer(40000);
	/// <summary>
	/// True when two or more arguments are given; Close then exits without waiting for a key press.
	/// </summary>
	private static bool Silent = false;

	/// <summary>
	/// Returns an empty delegate, which Main passes as the callback argument of UpdateRayfinRom.
	/// </summary>
	private static Action UpdateRayfin() => () => { };

	public static void Main(string[] args)
	{
		FileInfo programInfo = new FileInfo(Assembly.GetEntryAssembly()!.Location);
		string programDir = programInfo.Directory!.FullName;
		// Trimmed so that a trailing newline in the file does not end up in the banner or version
		// strings.
		rayfinvers = File.ReadAllText(Path.Combine(programDir, "latest.rayfin")).Trim();

		Console.WriteLine($"This utility will update Rayfin to version {rayfinvers} per your command. Utility version " + FileVersionInfo.GetVersionInfo(programInfo.FullName).FileVersion.ToLower() + "=============================================================");

		List<FileSystemInfo> packages = new List<FileSystemInfo>();

		// Candidate locations for the subutil helper: relative folders first, then the absolute
		// path beside the executable.
		ADB.FindBinary(new List<string>()
		{
			//Folder that contains subutil.exe
			@".\",
			@"..\..\subutil\",
			@"..\..\..\subutil\",
			@"..\..\..\..\subutil\",
			@"..\..\..\..\..\subutil\",

			programDir+@"\subutil.exe"
		});

		#region Args
		// Close ends the process, so nothing below runs when there are no arguments.
		if (args.Length < 1)
			Close(1, "No arguments provided");

		// For example, an IP address plus one package gives two arguments, so no key-press prompts
		// appear at exit.
		if (args.Length >= 2)
			Silent = true;

		foreach (string arg in args)
		{
			//Check if IP address
			if (IPAddress.TryParse(arg, out IPAddress? address))
			{
				Ip = address;
				continue;
			}
			else if (Directory.Exists(arg))
			{
				DirectoryInfo directory = new DirectoryInfo(arg);
				packages.Add(directory);
				continue;
			}

			//Add file
			try
			{
				Console.WriteLine(@"Checking arg "+arg);
				FileInfo file = new FileInfo(arg);
				// Only InvalidDataException is caught here; other exceptions from FileInfo, such
				// as for an invalid path, propagate out of Main.
				if (!file.Exists) throw new InvalidDataException("Does not exist");
				packages.Add(file);
			}
			catch (InvalidDataException e)
			{
				Close(2, "Invalid file: " + e.Message);
			}
		}
		#endregion

		#region Package info
		if (OperatingSystem.IsWindows())
			ShowWindow(Process.GetCurrentProcess().MainWindowHandle, 3);

		// Fires once, not repeatedly.
		Timer.AutoReset = false;
		// The handler runs on a timer thread, but Close calls Environment.Exit, which ends the
		// process even while the main thread is blocked.
		Timer.Elapsed += (sender, e) => Close(1, "Timed out while waiting for input");

		foreach (FileSystemInfo info in packages)
		{
			// Only existing .rayfin files are summarized; the exact type check excludes
			// directories.
			if (info != null && info.GetType() == typeof(FileInfo) && info.Exists && ((FileInfo)info).Extension.Equals(".rayfin", StringComparison.InvariantCultureIgnoreCase))
			{
				// Reads capture group 1 from firmware.txt inside the zip; a line like
				// "description": "R7" yields R7, and an empty string comes back if nothing
				// matches.
				string Desc = GetZipFileConstant(info as FileInfo, "\"description\": \"([^\"]+)\"");
				string DeviceType = GetZipFileConstant(info as FileInfo, "\"deviceType\": \"([^\"]+)\"");

				Console.WriteLine($"Rom detected \"{Desc}\" for device type {DeviceType}");
			}
		}
		#endregion

		#region IP Address
		if (Ip == null)
		{
			Console.WriteLine(@"Target camera IP address was not specified");
			BrowseForCameras();
			if (Browsed && !EscapePressed)
			{
				Console.WriteLine();
				ShowCameras();
				Console.WriteLine();

				// With three cameras, this prints "[1-3, or 4 for manual IP entry]", matching the
				// extra row ShowCameras adds.
				Console.WriteLine(string.Format(@"Please select the camera to update from the list above [1-{0}, or {1} for manual IP entry]", Cameras.Count, Cameras.Count + 1));
				if (int.TryParse(Console.ReadLine(), out int selection))
				{
					if (selection > 0 && selection <= Cameras.Count)
					{
						if (IPAddress.TryParse(Cameras[selection - 1].TCPAddress["IP ADDRESS"], out IPAddress? camip))
						{
							// A camera that AddCamDetails found unreachable is rejected instead of
							// being targeted.
							if (Cameras[selection - 1].IsOnline)
							{
								UserIp = camip;
							}
							else
								Close(1, "The camera appears offline");
						}
						else
						{
							Close(1, "Invalid IP address");
						}
					}
					else if (selection == Cameras.Count + 1)
					{
						//Manual IP entry
						Console.WriteLine(@"Please enter the IP address of the camera to update");
						try
						{
							UserIp = IPAddress.Parse(Console.ReadLine());
						}
						catch (Exception)
						{
							Close(1, "Invalid IP address");
						}
					}
					else
					{
						Close(1, $"Invalid selection. Expected 1-{Cameras.Count + 1}");
					}
				}
				else
				{
					Close(1, "Invalid value. Expected an integer value");
				}
			}
			else
			{
				Console.WriteLine("=============================================================");
				// Reached when discovery found nothing, or when ESC aborted the detail phase and
				// left EscapePressed set.
				if (SilentScan)
				{
					if (!Browsed) Console.WriteLine(@"Utility was run silently");
					Console.WriteLine(@"Failed to find rayfins");
				}
				else
				{
					Console.WriteLine(@"Please enter the IP address of the camera to update");
				}
				try
				{
					// Parse throws on null or malformed input, and the catch turns that into exit
					// code 1.
					UserIp = IPAddress.Parse(Console.ReadLine());
				}
				catch (Exception)
				{
					Close(1, "Invalid IP address");
				}
			}
		}
		else
		{
			UserIp = Ip;
			Console.WriteLine($"Target camera IP address {UserIp} was specified on the command line");
		} 
		#endregion

		//Send update
		foreach (FileSystemInfo info in packages)
		{
			if (info == null) continue;

			// Passed to the directory and apk updaters so they can tell whether more packages
			// follow.
			bool LastFile = info.Equals(packages.Last());

			bool CtrlCPressed = false;

			try
			{
				// Directories are handled whole by UpdateRayfinDir; continue skips the
				// file-extension checks.
				if (info.GetType() == typeof(DirectoryInfo) && info.Exists)
				{
					RayfinUpdater.UpdateRayfinDir(rayfinvers, UserIp, (DirectoryInfo)info, LastFile);

					continue;
				}
				else if (((FileInfo)info).Extension.Equals(".rayfin", StringComparison.InvariantCultureIgnoreCase))
				{
					// The tuple fields are used as in AddCamDetails: Item1 is the camera type,
					// Item2 online, Item3 a name suffix, Item4 ROM version, Item5 generation.
					Tuple<CameraType, bool, string, string, string> camStatus = CheckCamera(UserIp);

					string desc = GetZipFileConstant((FileInfo)info, "\"description\": \"([^\"]+)\"");
					string devType = GetZipFileConstant(info as FileInfo, "\"deviceType\": \"([^\"]+)\"");

					// A package without a description is treated as R1.
					rayfinvers = string.IsNullOrEmpty(desc) ? "R1" : desc;

					// Maps the package description to the camera type it targets; any value other
					// than R1, R2 or R7 maps to the unknown type.
					CameraType cameraType = desc switch { "R1" => CameraType.IvoryR1, "R7" => CameraType.IvoryR7, "R2" => CameraType.IvoryR2, _ => CameraType.UnknownIvory };

					// An unrecognized camera with an R7 ROM needs confirmation; any answer not
					// starting with Y exits with code 0.
					if (camStatus.Item1 == CameraType.UnknownIvory && cameraType == CameraType.IvoryR7)
					{
						Console.WriteLine($"This ROM is intended for the IVORY R7, and may brick your camera if sent to an Ivory R1/R2. Continue? [Y/N] ");

						if (!Console.ReadLine().StartsWith("Y", StringComparison.InvariantCultureIgnoreCase))
						{
							Close(0);
						}
					}
					else if (camStatus.Item1 == CameraType.IvoryR7 && cameraType != camStatus.Item1
						|| camStatus.Item1 == CameraType.IvoryR1 && cameraType == CameraType.IvoryR7)
					{
						Close(1, $"This ROM is not intended for the detected camera {camStatus.Item1}. " +
							$"(Camera is {cameraType})\r\n" +
							"Provide the correct ROM and try again.");
					}

					#region ROM Update

					bool newIsta = false;


					if (ADB.EstablishConnection(UserIp))
					{
						// Echoing a constant checks that the shell actually returns output; an
						// empty first line means the connection is unusable.
						if (string.IsNullOrEmpty(ADB.Shell("echo 1", UserIp).First().TrimEnd()))
						{
							Close(3, "Camera refused ADB connection");
						}
						string oldIst = ADB.Shell(@"sed -n 24p /usr/www/bin/ewbms", UserIp)?.First()?.TrimEnd();
						if (string.IsNullOrEmpty(oldIst))
							oldIst = "R7";

						// "R7" maps to R7_NO_ANATOMY; any other value maps to R7_AUTO_SNAPS.
						var generation = oldIst == "R7" ? "R7_NO_ANATOMY" : "R7_AUTO_SNAPS";
						// Captures the first sed line after the [post_script_commands] header in
						// the package's firmware.txt.
						var oldIstNames = GetZipFileConstant(info as FileInfo, @"\[post_script_commands\]\n(sed[\d\D]*?)\n");

						if (string.IsNullOrEmpty(oldIstNames))
							oldIstNames = "R7_NO_ANATOMY";
						// If the ROM's script does not mention the camera's generation, the
						// Android version in deviceType must be at least 3.4.5. For example,
						// "android-3.4" fails because 3.4 < 3.4.5, while "android-4.1" passes and
						// also triggers extraction.
						if (!oldIstNames.Contains(generation))
						{
							var androidRelease = Regex.Match(devType, @"(android-)([0-9.]+)");
							if (!androidRelease.Success)
								Close(1, "Unable to identify android release version from ROM");

							if (!Version.TryParse(androidRelease.Groups[2].Value, out Version anVer) || anVer < new Version(3, 4, 5))
							{
								Close(1, $"This firmware contains new ISTA IDs that require Android version >=3.4.5\r\n" +
									$"Device has {rayfinvers} {generation}; ROM appears to contain {rayfinvers} {oldIstNames}; Cannot continue. Bailing out");
							}
							if (anVer.Major >= 4)
							{
								// newIsta becomes true only if extraction actually produced
								// mediad.yaffs; a bundle without that entry leaves no file.
								ExtractMediaDataPartition(info as FileInfo);
								newIsta = File.Exists(Path.Combine(((FileInfo)info).DirectoryName, "mediad.yaffs"));
							}
						}
					}
					else
					{
						Close(1, $"Unable to connect to Rayfin camera at {UserIp}");
					}

					try
					{
						// The media partition image is sent before the ROM itself.
						if (newIsta)
						{
							FileInfo mediaPartitionImage = new FileInfo(Path.Combine(((FileInfo)info).DirectoryName, "mediad.yaffs"));
							RayfinUpdater.UpdateRayfinFirmwareInternal(rayfinvers, UserIp, mediaPartitionImage);
						}

						RayfinUpdater.UpdateRayfinRom(rayfinvers, UserIp, UpdateRayfin(), (FileInfo)info);
					}
					catch (Exception e)
					{
						// Called here as well because Close calls Environment.Exit, and the
						// finally block does not run after an exit from a catch.
						ADB.KillServer();
						Close(1, "Update failed: " + e.Message);
					}
					finally
					{
						ADB.KillServer();
					}
					#endregion
				}
				else if (((FileInfo)info).Extension.Equals(".deb", StringComparison.InvariantCultureIgnoreCase))
				{
					RayfinUpdater.UpdateRayfinFirmware(rayfinvers, UserIp, (FileInfo)info);
				}
				else if (((FileInfo)info).Extension.Equals(".apk", StringComparison.InvariantCultureIgnoreCase))
				{
					RayfinUpdater.UpdateRayfinApp(rayfinvers, UserIp, (FileInfo)info, LastFile);
				}
				else
				{
					// The throw is caught by the per-package catch below, so the loop moves on to
					// the next package.
					Console.WriteLine(@"Unhandled file type " + ((FileInfo)info).Extension);
					throw new InvalidDataException("Unhandled file type " + ((FileInfo)info).Extension);
				}
			}
			catch (Exception e)
			{
				// A failure in one package does not stop the others; only paths that call Close
				// end the run early.
				if (!CtrlCPressed)
					Console.WriteLine(@"Failed to update: " + e.Message);
			}
		}

		// Reached after every package has been attempted, so the exit code is 0 even if some
		// packages failed.
		Close(0);
	}

	private static string CenterString(string text, int width)
	{
		// Texts longer than the column are cut and end in "...". For example, "ABCDEFG" at width 5
		// becomes "AB...".
		text = text.Length > width ? text.Substring(0, width - 3) + "..." : text;
		if (string.IsNullOrEmpty(text)) return new string(' ', width);
		// Pads right to half the slack and then left to the full width. For example, "NO." at
		// width 5: (5-3)/2 = 1, so PadRight(4) gives "NO. " and PadLeft(5) gives " NO. ".
		return text.PadRight(width - (width - text.Length) / 2).PadLeft(width);
	}

	private static void ShowCameras()
	{
		Console.ForegroundColor = ConsoleColor.Green;

		ShowSeparator(MessageWidth);
		// Widths 5+17+14+21+17 = 74, plus six '|' characters, equal the 80-character MessageWidth.
		RowWithValues((@"NO.", 5), ("NAME", 17), ("CAMERA TYPE", 14), ("FIRMWARE", 21), ("IP ADDRESS", 17));
		ShowSeparator(5, 17, 14, 21, 17);
		for (int i = 0; i < Cameras.Count; i++)
		{
			string hd = string.Empty;
			// Cameras of a known type in the R7_NO_ANATOMY generation get an " HD" suffix in the
			// type column.
			if (Cameras[i].Generation == "R7_NO_ANATOMY" && Cameras[i].CameraType != CameraType.UnknownIvory)
				hd = " HD";
			// Offline cameras show "OFFLINE" as their type, and the connection-failure text in
			// RomVersion is shown as "Unknown".
			RowWithValues(((i + 1).ToString(), 5), (Cameras[i].PreferredName.Replace("Rayfin_", string.Empty), 17), (Cameras[i].IsOnline ? Cameras[i].CameraType + hd : "OFFLINE", 14), (Cameras[i].RomVersion == "Could not establish a connection" ? "Unknown" : Cameras[i].RomVersion, 21), (Cameras[i].TCPAddress["IP ADDRESS"], 17));
		}
		ShowSeparator(5, 17, 14, 21, 17);
		// The extra numbered row stands for manual IP entry, matching the Count + 1 option in
		// Main's prompt.
		RowWithValues(((Cameras.Count + 1).ToString(), 5), (string.Empty, 17), (string.Empty, 14), (string.Empty, 21), (@"Manually set IP", 17));
		ShowSeparator(MessageWidth);

		Console.ForegroundColor = ConsoleColor.White;
	}

	private static void Close(int exit, string reason = "")
	{
		// Exit code 0 prints no reason; positive codes print the reason with the "Update failed: "
		// text removed and leading and trailing colons and spaces trimmed.
		if (exit > 0)
		{
			Console.WriteLine("=============================================================");
			Console.WriteLine((exit == 1 ? @"Err, u garbage machine i no u, u broke: " : string.Empty) + reason.Replace("Update failed: ", string.Empty).Trim(new char[] { ':' }).Trim());
		}
		if (!Silent)
		{
			Console.WriteLine(@"Press any key to quit");
			Console.ReadKey();
		}
		Environment.Exit(exit);
	}

	private static string GetZipFileConstant(FileInfo file, string pattern)
	{
		// Opened read-only. Entry.Name ignores folders, so a firmware.txt anywhere in the archive
		// is searched, and the first match is returned.
		using (ZipArchive zip = ZipFile.Open(file.FullName, ZipArchiveMode.Read))
		{
			foreach (ZipArchiveEntry entry in zip.Entries)
			{
				if (entry.Name == "firmware.txt")
				{
					StreamReader reader = new StreamReader(entry.Open());
					string content = reader.ReadToEnd();
					Match res = Regex.Match(content, pattern);
					if (res.Success)
					{
						return res.Groups[1].Value;
					}
				}
			}
		}

		return string.Empty;
	}

	private static async Task<IEnumerable<CameraInfo>> GetCamerasAsync()
	{
		IEnumerable<CameraInfo> cams = await new OnoBrowser().GetCamerasAsync().ConfigureAwait(false);
		// A single entry named "Skipped" signals that the user skipped the scan, so EscapePressed
		// stops the search loop.
		if (cams.Count() == 1 && cams.First().Name == @"Skipped")
		{
			EscapePressed = true;

			return System.Linq.Enumerable.Empty<CameraInfo>();
		}
		return cams;
	}

	private static async Task<IEnumerable<CameraInfo>> GetCamerasTcpAsync()
	{
		List<CameraInfo> cams = new List<CameraInfo>();

		// Each address found becomes a placeholder entry on port 8888 with name "Unknown" and the
		// unknown type, for AddCamDetails to fill in later.
		var camIps = RayfinScanner.GetRayfins().Result;

		foreach (IPAddress ip in camIps)
		{
			CameraInfo cam = new SymeBex.Droid.CameraInfo();
			cam.Name = "Unknown";
			cam.TCPAddress = new EthernetAddress(ip, 8888, string.Empty);
			cam.CameraType = CameraType.UnknownIvory;

			cams.Add(cam);
		}

		return cams;
	}

	private static async Task<IEnumerable<CameraInfo>> GetCamerasZeroconfAsync()
	{
		List<CameraInfo> found = new List<CameraInfo>();
		// The returned task completes when the discovery-completed event fires, with every camera
		// collected until then.
		TaskCompletionSource<List<CameraInfo>> completed = new TaskCompletionSource<List<CameraInfo>>();
		var browser = new CameraDiscoveryService();
		browser.AddCameraFound(new EventHandler<CameraInfo>((sender, camera) =>
		{
			found.Add(camera);
		}));
		browser.AddDiscoveryCompleted(new EventHandler((sender, e) =>
		{
			completed.SetResult(found);
		}));
		browser.Start();

		return await completed.Task.ConfigureAwait(false);
	}
	/// <summary>
	/// Add information to camera object by querying device over ADB if possible
	/// </summary>
	private static void AddCamDetails(CameraInfo cam)
	{
		var info = CheckCamera(cam.TCPAddress.Address);
		cam.IsOnline = info.Item2;
		if (cam.IsOnline)
		{
			cam.RomVersion = info.Item4;
			cam.Generation = info.Item5;

			// The detected type is used only when discovery did not already know it; a missing or
			// "Unknown" name becomes the type and Item3 joined by an underscore.
			if (cam.CameraType == CameraType.UnknownIvory)
				cam.CameraType = info.Item1;
			if (string.IsNullOrEmpty(cam.Name) || cam.Name == "Unknown")
			{
				cam.Name = string.Format("{0}_{1}", cam.CameraType, info.Item3);
			}

		}
	}

	private static void ShowBorder()
	{
		ShowSeparator(MessageWidth);
	}

	private static void ShowSeparator(int width) => Console.WriteLine(new string('-', width));

	/// <summary>
	/// Each tuple gives the text and its fixed column width.
	/// </summary>
	private static void RowWithValues(params (string, int)[] values)
	{
		string row = "|";
		foreach ((string, int) value in values)
		{
			row += CenterString(value.Item1, value.Item2) + "|";
		}
		Console.WriteLine(row);
	}

	private static void RowWithValues(params string[] values)
	{
		// Splits the width evenly; for example, four values give (80-4)/4 = 19 characters per
		// column.
		int width = (MessageWidth - values.Length) / values.Length;
		string row = "|";
		foreach (string value in values)
		{
			row += CenterString(value, width) + "|";
		}
		Console.WriteLine(row);
	}

	private static void ShowSeparator(params int[] widths)
	{
		string row = "|";
		foreach (int width in widths)
		{
			row += new string('-', width) + '+';
		}
		// Joins the dashed segments with '+' and ends with '|'; widths 5 and 17 give
		// "|-----+-----------------|".
		row = row.TrimEnd(new char[] { '+' }) + "|";
		Console.WriteLine(row);
	}

	private static void BrowseForCameras()
	{
		// Set by the background tasks and polled by the loop below.
		bool p2pSuccess = false;
		bool zeroConfSuccess = false;
		bool tcpSuccess = false;

		IEnumerable<CameraInfo> p2pcam = new List<CameraInfo>();
		IEnumerable<CameraInfo> zerocam = new List<CameraInfo>();
		IEnumerable<CameraInfo> tcpCam = new List<CameraInfo>();

		//P2P
		Task.Run(async () =>
		{
			try
			{
				p2pcam = await GetCamerasAsync();
			}
			catch (Exception e)
			{
				Console.WriteLine(Environment.NewLine + e.Message);
			}
			p2pSuccess = true;
		});
		//Zeroconf
		Task.Run(async () =>
		{
			zerocam = await GetCamerasZeroconfAsync();
			zeroConfSuccess = true;
		});
		//TCP
		Task.Run(async () =>
		{
			tcpCam = await GetCamerasTcpAsync();
			tcpSuccess = true;
		});

		Timer.Start();

		// 300 ms per dot, four dots per outer pass, so the status line redraws about every 1.2 s.
		int delay = 300;
		while (!Exit && !EscapePressed)
		{
			// The brackets show, in order, TCP, peer-to-peer and Zeroconf completion.
			Console.Write($"\rSearching for cameras [{(tcpSuccess ? "+" : " ")}:{(p2pSuccess ? "+" : " ")}:{(zeroConfSuccess ? "+" : " ")}] (press ESC to skip)" + new string(' ', 4));
			for (int i = 0; i < 4; i++)
			{
				if (Console.KeyAvailable)
					EscapePressed |= Console.ReadKey(true).Key == ConsoleKey.Escape;

				Exit = p2pSuccess & zeroConfSuccess & tcpSuccess;

				Console.Write($"\rSearching for cameras [{(tcpSuccess ? "+" : " ")}:{(p2pSuccess ? "+" : " ")}:{(zeroConfSuccess ? "+" : " ")}] (press ESC to skip)" + new string('.', i + 1));
				if (Exit || EscapePressed)
					break;
				Thread.Sleep(delay);
			}
		}
		Timer.Stop();
		// True if any method found something, even if ESC cut the search short.
		Browsed = p2pcam.Any() || zerocam.Any() || tcpCam.Any();

		if (EscapePressed)
		{
			Console.Write("\rSkipping scan");
			if (SilentScan)
			{
				Console.WriteLine($"\rSkipping scan; running silently");
			}
			Console.WriteLine("\r                     ");
			// With partial results, ESC still continues to the detail phase; with none, Cameras
			// stays empty.
			if (Browsed)
				Console.WriteLine($"Skipping scan; results were found.");
			else
				return;
		}

		if (Exit)
		{
			Console.Write($"\rDone searching for cameras");
		}

		// Peer-to-peer and Zeroconf results are added as they are, while TCP results are added
		// only when no camera with an equal TCPAddress is already listed.
		Cameras.AddRange(p2pcam);
		Cameras.AddRange(zerocam);

		foreach (var cam in tcpCam)
		{
			if (!Cameras.Any(a => a.TCPAddress.Equals(cam.TCPAddress)))
				Cameras.Add(cam);
		}

		// Cleared so that an ESC from the search phase is not mistaken for an abort of the detail
		// phase.
		EscapePressed = false;
		Console.Write($"\rRetrieving information for cameras");
		foreach (CameraInfo cam in Cameras)
		{
			// ESC is checked before each camera; cameras after the break keep only their discovery
			// data.
			if (Console.KeyAvailable)
			{
				EscapePressed |= Console.ReadKey(true).Key == ConsoleKey.Escape;
				if (EscapePressed)
					break;
			}
			AddCamDetails(cam);
		}
		Thread.Sleep(500);
		// The ADB connections used for detail queries are closed before Main connects again for
		// the update.
		ADB.Disconnect();
		ADB.KillServer();

		// Main sees EscapePressed still set and falls back to asking for an IP address.
		if (EscapePressed)
		{
			Console.WriteLine("\rAborted");
			return;
		}

		Console.Write("\rSearching for cameras [Done]");
		// Sorting happens before ShowCameras, so menu numbers refer to the sorted order.
		Cameras.Sort(new CameraInfoComparer());
	}

	/// <summary>
	/// Extract the mediadata partition from the update bundle into the bundle's directory
	/// </summary>
	private static void ExtractMediaDataPartition(FileInfo updateBundle)
	{
		string imagePath = Path.Combine(updateBundle.DirectoryName, "mediad.yaffs");
		// Deleting first means a bundle without the entry leaves no stale image, and ExtractToFile
		// does not fail on an existing file.
		File.Delete(imagePath);

		using ZipArchive archive = ZipFile.OpenRead(updateBundle.FullName);
		ZipArchiveEntry? imageEntry = archive.Entries.FirstOrDefault(e => e.Name == "mediad.yaffs");

		imageEntry?.ExtractToFile(imagePath);
	}
}
