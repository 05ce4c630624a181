using SymeBex.Communicators.DataTypes;

public sealed partial class LaserViewModel
{
    #region Private Methods
    private async void OnCmd() => await _communicator.SendAsync((CommunicationData)$"Set{nameof(IsLaserOn)} 1");
    private async void OffCmd() => await _communicator.SendAsync((CommunicationData)$"Set{nameof(IsLaserOn)} 0");
    private async void TtlCmd() => await _communicator.SendAsync((CommunicationData)$"Set{nameof(InvertTtl)} {(InvertTtl ? 1 : 0)}");
    private async void BrightnessCmd() => await _communicator.SendAsync((CommunicationData)$"Set{nameof(LaserBrightness)} {LaserBrightness}");
    private async void Send(string command) => await _communicator.SendAsync((CommunicationData)command);
    #endregion
}
