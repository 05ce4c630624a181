public sealed partial class PinSettingsViewModel
{
    private void Connected(object sender, bool e)
    {
        // Runs Connected() only when the connection comes up.
        if (e) Connected();
    }

    private async void Save()
    {
        // For pin 3 this sends "#OUTPUT3:MODE:1" with the high command, then "#OUTPUT3:MODE:2"
        // with the low one.
        var setCmd = $"#OUTPUT{SelectedPin}:MODE:";
        await _communicator.SendAsync(setCmd + 1 + " " + HighCommand);
        await _communicator.SendAsync(setCmd + 2 + " " + LowCommand);
    }
}
