/*
 * Camera maintenance actions: clearing settings and restarting the file share or stream go through
 * the communicator. Reboot goes through ADB and media review opens the camera's file share; both
 * need the network address kept while connected. Clearing and rebooting ask for confirmation
 * first.
 */
using System.Diagnostics;
using System.Windows;
using SymeBex.Communicators.DataTypes;
using SymeBex.Extras.Communicators;
using SymeBex.Messaging.Models;
using SymeBex.Models;

public sealed partial class RayfinMaintenanceViewModel
{
	/// <summary>
	/// Keeps the camera's address while it is connected over the network.
	/// </summary>
	private void OnIsConnectedChanged(object sender, bool isConnected)
	{
		// A connection whose address is not Ethernet leaves IPAddress null, which blocks reboot
		// and media review.
		IPAddress = isConnected ? (Communicator.Address as EthernetAddress)?.Address : null;
	}

	private async void ClearSettings()
	{
		if (dialogService.ShowDialog("Clear all the camera's settings?", "Rayfin Maintenance", MessageBoxButton.YesNo) != MessageBoxResult.Yes)
		{
			return;
		}

		await Communicator.SendAsync("ClearSettings");
	}

	private void RebootRayfin()
	{
		if (IPAddress == null)
		{
			NotifyNotConnected();
			return;
		}

		if (dialogService.ShowDialog("Reboot the camera?", "Rayfin Maintenance", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
		{
			ADB.Reboot(IPAddress);
		}
	}

	private async void RestartFileshare()
	{
		await Communicator.SendAsync("RestartFileshare");
	}

	private async void RestartStream()
	{
		await Communicator.SendAsync("RestartStream");
	}

	/// <summary>
	/// Opens the camera's file share.
	/// </summary>
	private void ReviewMedia()
	{
		if (IPAddress == null)
		{
			NotifyNotConnected();
			return;
		}

		// Opens the UNC path made of two backslashes and the address through the shell, which
		// shows the camera's share root.
		Process.Start(new ProcessStartInfo($@"\\{IPAddress}") { UseShellExecute = true });
	}

	private void NotifyNotConnected()
	{
		Notify?.Invoke(this, new NotifyEventArgs("No camera is connected over the network.", MessageTypes.Alert));
	}
}
