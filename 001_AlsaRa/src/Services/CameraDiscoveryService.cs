using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Timers;
using SymeBex.Communicators;
using SymeBex.Droid;
using SymeBex.Interfaces;
using SymeBex.Models;

/// <summary>
/// Finds cameras on the network and keeps a list of those that answer.
/// </summary>
public sealed partial class CameraDiscoveryService
{
	private readonly IZeroConfDetector detector;

	private readonly IDispatcher dispatcher;

	private readonly ObservableCollection<CameraInfo> cameras = new ObservableCollection<CameraInfo>();

	/// <summary>
	/// Initializes a new instance of the <see cref="CameraDiscoveryService"/> class.
	/// </summary>
	public CameraDiscoveryService(IZeroConfDetector detector, IDispatcher dispatcher)
	{
		this.detector = detector;
		this.dispatcher = dispatcher;
		// Fires every 4 seconds; Interval is in milliseconds, so 4000 here.
		var timer = new Timer { Interval = TimeSpan.FromSeconds(4d).TotalMilliseconds };
		timer.Elapsed += OnTimerElapsed;
		timer.Start();
		// Discovery runs on the thread pool, so the constructor returns without waiting for it.
		Task.Run(StartDiscovery);
	}

	/// <summary>
	/// Gets the cameras that were found.
	/// </summary>
	public ObservableCollection<CameraInfo> Cameras
	{
		get
		{
			return cameras;
		}
	}

	/// <summary>
	/// Scans for cameras and adds each new one that accepts a connection.
	/// </summary>
	private async void ScanCameras()
	{
		var found = await Task.Run(() => DetectCamerasAsync());
		foreach (var camera in found)
		{
			// Each camera gets its own closure, so its handler and AddCamera keep that camera and
			// not a later one.
			var closure = new DiscoveryClosure();
			closure.service = this;
			closure.camera = camera;
			var client = new SubCTCPClient();
			// Cameras already in the list, and cameras without a TCP address, are skipped before
			// any connection attempt.
			if (Cameras.Contains(closure.camera) || closure.camera.TCPAddress == null)
			{
				continue;
			}

			if (await client.ConnectAsync(new EthernetAddress(closure.camera.TCPAddress.Address, 8888, string.Empty)))
			{
				client.IsConnectedChanged += closure.OnClientConnectedChanged;
				// The list is changed through the dispatcher, not on the scanning thread.
				dispatcher.Invoke(closure.AddCamera);
			}
			else
			{
				Console.WriteLine(StringTable.Get(-126150757) + closure.camera);
			}
		}
	}

	/// <summary>
	/// Holds a found camera while it is checked.
	/// </summary>
	private sealed partial class DiscoveryClosure
	{
		public CameraInfo camera;

		public CameraDiscoveryService service;

		public Action callback;
	}
}
