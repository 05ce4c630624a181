public sealed partial class PanTiltControlViewModel
{
    #region Methods

    /// <summary>
    /// Commands carry their value as plain text, for example "PanGoto 90". Left, right, up and down
    /// moves send SelectedRotation as their step.
    /// </summary>
    private void PanGoto(int degrees)
    {
        Send("PanGoto " + degrees);
    }

    private void PanLeft()
    {
        Send("PanLeft " + SelectedRotation);
    }

    private void PanRight()
    {
        Send("PanRight " + SelectedRotation);
    }

    private void SetDisableEndstops(bool disable)
    {
        // The endstops flag is sent as 1 or 0.
        Send("SetDisableEndstops " + (disable ? 1 : 0));
    }

    private void Stop()
    {
        Send("StopPanTilt");
    }

    private void StopPan()
    {
        Send("StopPan");
    }

    private void StopTilt()
    {
        Send("StopTilt");
    }

    private void TiltDown()
    {
        Send("TiltDown " + SelectedRotation);
    }

    private void TiltGoto(int degrees)
    {
        Send("TiltGoto " + degrees);
    }

    private void TiltUp()
    {
        Send("TiltUp " + SelectedRotation);
    }

    private void Send(string command)
    {
        // The send task is discarded, so every command returns at once, and a failed send does not
        // reach these methods.
        _ = communicator.SendAsync(command);
    }

    #endregion Methods
}
