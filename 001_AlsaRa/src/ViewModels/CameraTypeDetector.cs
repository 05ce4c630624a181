/*
 * Keeps a bindable camera type for the connected device. On connection it looks the communicator's
 * Ethernet address up in the discovered camera list and, if no camera matches, asks the device
 * itself for its type. Changes are announced through PropertyChanged and a private type-changed
 * handler.
 */
using SymeBex.Communicators.DataTypes;
using SymeBex.Communicators.Interfaces;
using SymeBex.Droid;
using SymeBex.Extras;
using SymeBex.Interfaces;
using AlsaRa.Models;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;

public sealed partial class CameraTypeDetector : GalaSoft.MvvmLight.ObservableObject
{
    #region Private Readonly Variables
    private readonly SelectableCommunicator _communicator;
    private readonly CameraDiscoveryService _cameraDiscovery;
    private readonly IDispatcher _dispatcher;
    #endregion

    #region Private Fields
    private EventHandler<string>? _cameraTypeChanged;
    private string _type = "Unknown";
    private readonly ObservableCollection<CameraInfo> _cameras = new ObservableCollection<CameraInfo>();
    #endregion

    #region Constructors
    public CameraTypeDetector(SelectableCommunicator communicator, CameraDiscoveryService cameraDiscovery, IDispatcher dispatcher)
    {
        _communicator = communicator;
        _cameraDiscovery = cameraDiscovery;
        _dispatcher = dispatcher;

        // Both events are wired to UpdateCameraType, so the type is refreshed on connect and when
        // the discovery list changes.
        _communicator.IsConnectedChanged += UpdateCameraType;
        _cameraDiscovery.Cameras.CollectionChanged += UpdateCameraType;
    }
    #endregion

    #region Private Functions
    private async void UpdateCameraType(object? sender, bool isConnected)
    {
        if (!isConnected) return;
        var address = (_communicator.Address as SymeBex.Models.EthernetAddress)?.Address;
        // Matches on IP address only; when the communicator's address is not an EthernetAddress,
        // address is null and only a camera without a TCP address would match.
        var discoveredType = Cameras.FirstOrDefault((a) => Equals(a.TCPAddress?.Address, address))?.CameraType.ToString();
        // The device is queried only when discovery gave no match.
        CameraType = discoveredType ?? await _communicator.SendSync(new CommunicationData(KaliDatabase.CameraInfo, KaliDatabase.CameraType));
    }
    #endregion

    #region Properties
    public ObservableCollection<CameraInfo> Cameras => _cameraDiscovery.Cameras;
    public string CameraType
    {
        get => _type;
        private set
        {
            // Notification uses KaliDatabase.CameraType as the property name, and the handler
            // fires only if Set reports a change.
            if (Set(KaliDatabase.CameraType, ref _type, value))
                _cameraTypeChanged?.Invoke(this, value);
        }
    }
    #endregion
}
