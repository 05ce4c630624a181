using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using SymeBex.Droid;

public sealed partial class CameraDiscoveryService
{
	private void OnTimerElapsed(object sender, ElapsedEventArgs e)
	{
		ScanCameras();
	}

	private void StartDiscovery()
	{
		ScanCameras();
	}

	/// <summary>
	/// Gets the cameras the detector finds, each one already listed as its listed instance.
	/// </summary>
	private async Task<IEnumerable<CameraInfo>> DetectCamerasAsync()
	{
		IEnumerable<CameraInfo> found;
		try
		{
			found = await detector.GetCamerasAsync();
		}
		catch (Exception e)
		{
			// The next scan tries again
			Console.WriteLine(e.Message);
			return Enumerable.Empty<CameraInfo>();
		}
		// A found camera already on the list is replaced by its listed instance, matched on
		// TCPAddress, so it keeps its handlers. ToList fixes the result at this point.
		return found.Select(camera => cameras.FirstOrDefault(listed => Equals(listed.TCPAddress, camera.TCPAddress)) ?? camera).ToList();
	}

	private sealed partial class DiscoveryClosure
	{
		public void AddCamera()
		{
			service.Cameras.Add(camera);
		}

		/// <summary>
		/// Takes the camera off the list when its connection ends.
		/// </summary>
		public void OnClientConnectedChanged(object sender, bool isConnected)
		{
			if (!isConnected)
			{
				// The removal runs on the dispatcher, not on the thread that raises the event.
				service.dispatcher.Invoke(() => service.Cameras.Remove(camera));
			}
		}
	}
}
