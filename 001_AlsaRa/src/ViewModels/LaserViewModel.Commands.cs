/*
 * Turns laser settings into Set commands such as "SetIsLaserOn 1", "SetInvertTtl 0" or
 * SetLaserBrightness with the current value. The methods are async void, so callers do not wait
 * for the send.
 */
using SymeBex.Communicators.DataTypes;

public sealed partial class LaserViewModel
{
    #region Private Methods
    private async void LaserOn() => await _communicator.SendAsync($"Set{nameof(IsLaserOn)} 1");
    private async void LaserOff() => await _communicator.SendAsync($"Set{nameof(IsLaserOn)} 0");
    private async void SendInvertTtl() => await _communicator.SendAsync($"Set{nameof(InvertTtl)} {(InvertTtl ? 1 : 0)}");
    private async void SendLaserBrightness() => await _communicator.SendAsync($"Set{nameof(LaserBrightness)} {LaserBrightness}");
    private async void Send(string command) => await _communicator.SendAsync(command);
    #endregion
}
