using SymeBex.Communicators.DataTypes;

public sealed partial class DeviceSettingsViewModel
{
	/// <summary>
	/// Asks the device for its settings once the camera is connected.
	/// </summary>
	private void OnIsConnectedChanged(object sender, bool e)
	{
		// Only the switch to connected asks for settings. A disconnect sends nothing.
		if (e)
		{
			SendInitCommands();
		}
	}

	/// <summary>
	/// Sends the selected baud rate to the port.
	/// </summary>
	private async void OnBaudRateChanged()
	{
		// Uses the same format string as the standard command. Only the key, the port and the
		// value differ.
		await communicator.SendAsync(string.Format(StringTable.Get(-126149433), StringTable.Get(-126149543), port, Baud));
	}

	/// <summary>
	/// Detaches the device from the port.
	/// </summary>
	private void ClearDevice()
	{
		// This literal is the value for "no device".
		Device = "NONE";
		// Called after the assignment so it sees "NONE".
		OnDeviceChanged();
	}

	/// <summary>
	/// Asks the device for its settings again.
	/// </summary>
	private void Refresh()
	{
		SendInitCommands();
	}

	/// <summary>
	/// Sends the selected standard to the port.
	/// </summary>
	private async void OnStandardChanged()
	{
		await communicator.SendAsync(string.Format(StringTable.Get(-126149433), StringTable.Get(-126149550), port, Standard));
	}
}
