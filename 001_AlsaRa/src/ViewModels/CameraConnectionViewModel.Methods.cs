/*
 * Tracks the connection: each change sets IsConnected and raises StreamToggle with the same value.
 * Connecting is allowed while IsConnected.IsOff() holds, and Disconnect does nothing without a
 * communicator.
 */
using SymeBex.Rayfin;
using System;

public sealed partial class CameraConnectionViewModel
{
    public event EventHandler<bool?> StreamToggle;

    #region -- Funcs --

    void Communicator_IsConnectedChanged(object sender, bool e)
    {
        IsConnected = e;
        StreamToggle?.Invoke(this, e);
    }

    bool CanConnect()
    {
        return IsConnected.IsOff();
    }

    async void Disconnect()
    {
        if (null == communicator)
            return;

        await communicator.DisconnectAsync();
    }

    #endregion -- Funcs --
}
