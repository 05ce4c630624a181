using SymeBex.Messaging.Models;

public sealed partial class PanTiltViewModel
{
    /// <summary>
    /// Asks the Pan Tilt to connect.
    /// </summary>
    private void Connect()
    {
        this.PanTilt.ShouldConnect = true;
    }

    /// <summary>
    /// Moves the <see cref="Target"/> axis to the given angle.
    /// </summary>
    /// <param name="angle">The angle in degrees.</param>
    private void Goto(int angle)
    {
        // Sends "goto", the lowercased target, a space and the angle scaled by
        // GetProportionalValue. For target "Pan" this starts with "gotopan ".
        this.TypeTextAsync("goto" + this.Target.ToLowerInvariant() + " " + this.PanTilt.GetProportionalValue(angle, this.Target));
    }

    private void MoveLeft()
    {
        // Goes through PanLeftAsync, which also turns CanClick off for 500 ms. The tilt moves do
        // not do this.
        this.PanLeftAsync();
    }

    private void MoveRight()
    {
        this.PanRightAsync();
    }

    private void Reset()
    {
        this.TypeTextAsync("reset");
    }

    private void Stop()
    {
        this.TypeTextAsync("stop");
    }

    private void StopPan()
    {
        this.TypeTextAsync("stoppan");
    }

    private void StopTilt()
    {
        this.TypeTextAsync("stoptilt");
    }

    private void TiltDown()
    {
        this.TypeTextAsync("movetiltdown 20");
    }

    private void TiltUp()
    {
        this.TypeTextAsync("movetiltup 20");
    }

    private void UpdatePan(object sender, double e)
    {
        // Called from the PanTilt position handler attached in the constructor.
        this.PanPosition = e;
    }

    private void UpdatePTConnected(object sender, bool e)
    {
        this.PTConnected = e;
    }

    private void UpdateTilt(object sender, double e)
    {
        this.TiltPosition = e;
    }

    /// <summary>
    /// Raises <see cref="Notify"/> with the message.
    /// </summary>
    /// <param name="message">The message.</param>
    /// <param name="messageType">The type of the message.</param>
    private void SendNotification(string message, MessageTypes messageType)
    {
        // Does nothing when no one is subscribed to Notify.
        this.Notify?.Invoke(this, new NotifyEventArgs(message, messageType));
    }
}
