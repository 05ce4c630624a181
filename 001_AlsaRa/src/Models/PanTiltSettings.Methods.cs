/*
 * Holds pan tilt state: it registers position and connection handlers, converts between degrees
 * and the device's sub angles, reconnects on each timer tick while disconnected, and types
 * commands one character at a time.
 */
#region

using System;
using SymeBex.Communicators.DataTypes;
using SymeBex.Communicators.Interfaces;

#endregion

public sealed partial class PanTiltSettings
{
    #region Fields

    /// <summary>
    /// The pan tilt's sub angles run from 0 to 999 over a full turn
    /// </summary>
    private const double SubAnglesPerDegree = 999 / 360.0;

    #endregion Fields

    #region Methods

    public void AddPanPositionChangedHandler(EventHandler<double> handler)
    {
        PanPositionChanged += handler;
    }

    public void AddPTConnectedChangedHandler(EventHandler<bool> handler)
    {
        PTConnectedChanged += handler;
    }

    public void AddTiltPositionChangedHandler(EventHandler<double> handler)
    {
        TiltPositionChanged += handler;
    }

    /// <summary>
    /// Rounds to the nearest sub angle: 90 degrees times 999/360 is 249.75, giving 250. The axis
    /// argument is not used.
    /// </summary>
    public int GetProportionalValue(double degrees, string axis)
    {
        return (int)Math.Round(degrees * SubAnglesPerDegree);
    }

    /// <summary>
    /// Inverse of GetProportionalValue, without rounding: 250 sub angles give about 90.09 degrees.
    /// </summary>
    private double ConvertPosition(double subAngle, string axis)
    {
        return subAngle / SubAnglesPerDegree;
    }

    private string PadValue(int value, int length)
    {
        // PadValue(7, 3) gives "007"; longer values are not cut.
        return value.ToString().PadLeft(length, '0');
    }

    private void Communicator_IsConnectedChanged(object sender, bool isConnected)
    {
        PTConnected = isConnected;
    }

    private void ForceTimer_Tick(object sender, EventArgs e)
    {
        if (!PTConnected)
        {
            ConnectCommunicator();
        }
    }

    private void ConnectCommunicator()
    {
        // The connect task is not awaited; while PTConnected stays false, each timer tick starts
        // another attempt.
        _ = Communicator.ConnectAsync();
    }

    /// <summary>
    /// Types the command for the axis to the pan tilt one character at a time, each acknowledged with OK:
    /// </summary>
    private async void SendCommand(string axis, string cmd, ICommunicator communicator, EventHandler<string> responseHandler = null)
    {
        string response = string.Empty;
        // For axis "Pan" and cmd "90" the characters are s, e, t, p, a, n, 9, 0, each expecting
        // the echo "OK:" plus that character.
        foreach (char c in "set" + axis.ToLowerInvariant() + cmd)
        {
            // Typing stops at the first reply that is not the expected echo; the handler then gets
            // that reply, or the last echo when every character was acknowledged.
            if ((response = await communicator.SendSync(new CommunicationData($"{c}", "OK:" + c))) != "OK:" + c)
            {
                break;
            }
        }

        responseHandler?.Invoke(this, response);
    }

    #endregion Methods
}
