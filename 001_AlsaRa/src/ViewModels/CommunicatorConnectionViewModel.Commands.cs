/*
 * Connect and disconnect commands for a communicator. The connected state reported by the
 * communicator enables one command and disables the other.
 */
using System.Net;
using SymeBex.Models;

public sealed partial class CommunicatorConnectionViewModel
{
	private void OnIsConnectedChanged(object sender, bool e)
	{
		IsConnected = e;
		// Both commands re-query CanExecute, so their buttons follow the new state.
		ConnectCmd.RaiseCanExecuteChanged();
		DisconnectCmd.RaiseCanExecuteChanged();
	}

	/// <summary>
	/// Connects the communicator to the address, given as "address:port".
	/// </summary>
	private async void Connect()
	{
		IPEndPoint endPoint;
		// If the text does not parse as address:port, no connection is tried.
		if (IPEndPoint.TryParse(Address, out endPoint))
		{
			await communicator.ConnectAsync(new EthernetAddress(endPoint.Address, endPoint.Port));
		}
	}

	private bool CanConnect()
	{
		return !IsConnected;
	}

	private async void Disconnect()
	{
		await communicator.DisconnectAsync();
	}

	private bool CanDisconnect()
	{
		return IsConnected;
	}
}
