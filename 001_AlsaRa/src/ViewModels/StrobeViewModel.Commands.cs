/*
 * Strobe and lamp commands. Each setter first stores the new value, then sends "Set<Name> <value>"
 * through the communicator without waiting. The Can methods limit the up and down steps to 0..10
 * for brightness and to -3..3 for exposure stops.
 */
using SymeBex.Communicators.DataTypes;

public sealed partial class StrobeViewModel
{
	/// <summary>
	/// Format of every command here: the property name and then the value. For example, a
	/// LampBrightness of 5 gives "SetLampBrightness 5".
	/// </summary>
	private const string SetCommand = "Set{0} {1}";

	private const int MaxBrightness = 10;

	private const int MaxExposureStops = 3;

	/// <summary>
	/// Sends whether the strobe is enabled.
	/// </summary>
	private void EnableStrobe()
	{
		// Booleans are sent as 1 or 0. The value sent is the current IsStrobeEnabled, so it must
		// be updated before this is called.
		Send(string.Format(SetCommand, nameof(IsStrobeEnabled), IsStrobeEnabled ? 1 : 0));
	}

	/// <summary>
	/// Sends whether the strobe fires on the trigger.
	/// </summary>
	private void EnableTrigger()
	{
		Send(string.Format(SetCommand, nameof(IsTriggerEnabled), IsTriggerEnabled ? 1 : 0));
	}

	/// <summary>
	/// Switches the lamp on or off.
	/// </summary>
	private void ToggleStrobe()
	{
		// Sends the opposite of the current IsLampOn (a lit lamp sends 0). IsLampOn itself is not
		// changed here.
		Send(string.Format(SetCommand, nameof(IsLampOn), IsLampOn ? 0 : 1));
	}

	private void SetLampBrightness(int value)
	{
		// SetLampBrightness does not clamp; only the Can methods keep the steps within 0..10.
		LampBrightness = value;
		Send(string.Format(SetCommand, nameof(LampBrightness), value));
	}

	private void LampBrightnessUp()
	{
		SetLampBrightness(LampBrightness + 1);
	}

	private bool CanLampBrightnessUp()
	{
		// Stepping up is allowed only while below 10, so from 9 one step gives 10 and the command
		// then disables itself.
		return LampBrightness < MaxBrightness;
	}

	private void LampBrightnessDown()
	{
		SetLampBrightness(LampBrightness - 1);
	}

	private bool CanLampBrightnessDown()
	{
		return LampBrightness > 0;
	}

	private void SetStrobeBrightness(int value)
	{
		StrobeBrightness = value;
		Send(string.Format(SetCommand, nameof(StrobeBrightness), value));
	}

	private void StrobeBrightnessUp()
	{
		SetStrobeBrightness(StrobeBrightness + 1);
	}

	private bool CanStrobeBrightnessUp()
	{
		return StrobeBrightness < MaxBrightness;
	}

	private void StrobeBrightnessDown()
	{
		SetStrobeBrightness(StrobeBrightness - 1);
	}

	private bool CanStrobeBrightnessDown()
	{
		return StrobeBrightness > 0;
	}

	/// <summary>
	/// Sends the strobe compensation, in exposure stops.
	/// </summary>
	private void UpdateExposureStops(int value)
	{
		ExposureStops = value;
		Send(string.Format(SetCommand, nameof(ExposureStops), value));
	}

	private void StrobeCompUp()
	{
		UpdateExposureStops(ExposureStops + 1);
	}

	private bool CanStrobeCompUp()
	{
		return ExposureStops < MaxExposureStops;
	}

	private void StrobeCompDown()
	{
		UpdateExposureStops(ExposureStops - 1);
	}

	private bool CanStrobeCompDown()
	{
		// The lower bound is the negative of the upper: at -3 the down step is disabled.
		return ExposureStops > -MaxExposureStops;
	}

	private async void Send(string command)
	{
		// async void, so callers continue at once and a failed send is not reported back to them.
		await communicator.SendAsync(command);
	}
}
