/*
 * Exposes the camera type change as the MetaCameraLabel event, backed by _cameraTypeChanged. Any
 * collection change recomputes the type using the communicator's current connection state.
 */
using System;
using System.Collections.Specialized;

public sealed partial class CameraTypeDetector
{
    #region Events
    public event EventHandler<string> MetaCameraLabel
    {
        add => _cameraTypeChanged += value;
        remove => _cameraTypeChanged -= value;
    }
    #endregion

    #region Private Functions
    private void UpdateCameraType(object? sender, NotifyCollectionChangedEventArgs e)
    {
        UpdateCameraType(sender, _communicator.IsConnected);
    }
    #endregion
}
