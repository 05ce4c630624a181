using System;
using System.Collections.Specialized;

public sealed partial class CameraTypeDetector
{
    #region Events
    public event EventHandler<string> MetaCameraLabel
    {
        add => _onChange += value;
        remove => _onChange -= value;
    }
    #endregion

    #region Private Functions
    private void CommunicatorAddressChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        CommunicatorAddressChanged(sender, _communicator.IsConnected);
    }
    #endregion
}
