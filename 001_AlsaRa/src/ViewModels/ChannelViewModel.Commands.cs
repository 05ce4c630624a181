using SymeBex.Communicators.DataTypes;

public sealed partial class ChannelViewModel
{
	/// <summary>
	/// Switches the channel on.
	/// </summary>
	private async void TurnOn()
	{
		// This matches the TurnOff command except for the last argument: 1 switches on, 0 switches
		// off.
		await communicator.SendAsync(string.Format(StringTable.Get(-126149433), StringTable.Get(-126150573), id, 1));
	}

	/// <summary>
	/// Available only while the channel is off, so on and off are never both offered.
	/// </summary>
	private bool CanTurnOn()
	{
		return !IsOn;
	}

	/// <summary>
	/// Switches the channel off.
	/// </summary>
	private async void TurnOff()
	{
		await communicator.SendAsync(string.Format(StringTable.Get(-126149433), StringTable.Get(-126150573), id, 0));
	}

	private bool CanTurnOff()
	{
		return IsOn;
	}
}
