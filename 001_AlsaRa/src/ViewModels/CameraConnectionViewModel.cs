/*
 * View model for connecting to a camera over TCP: it holds the target address, persisted through
 * the settings service, and a three-state connection flag exposed to the UI. Connect turns the
 * typed text into an endpoint on port 8888, either by parsing a dotted IP or by DNS lookup. It
 * then hands that endpoint to ConnectToCamera, which drives the communicator and reports failures
 * through the dialog service.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using SymeBex.Extras.Messaging.Interfaces;
using SymeBex.Models;
using SymeBex.Rayfin;
using SymeBex.Settings;
using SymeBex.Settings.Interfaces;
using System;
using System.Linq;
using System.Net;

public sealed partial class CameraConnectionViewModel : ObservableObject
{

    readonly SymeBex.Communicators.Interfaces.ICommunicator communicator;
    readonly IDialogService dialog;
    readonly ISettingsService settingsService;

    public CameraConnectionViewModel(SymeBex.Extras.Communicators.SoldeNiaObservableTCPClient Communicator, IDialogService dialogService, ISettingsService settingsService)
    {
        this.communicator = Communicator;
        this.dialog = dialogService;
        this.settingsService = settingsService;

        Communicator.IsConnectedChanged += Communicator_IsConnectedChanged;

        if (settingsService.TryLoad(nameof(IPAddress), ref ipAddress))
        {
            IPAddress = ipAddress;
        }
    }

    public event EventHandler<bool?> IsConnectedChanged;

    #region -- Cmrs --

    public RelayCommand ConnectCmd => connectCmd ?? (connectCmd = new RelayCommand(Connect, CanConnect));
    RelayCommand connectCmd;

    /// <summary>
    /// Enabled only when an address is given and IsConnected.IsOff() holds.
    /// </summary>
    public RelayCommand<EthernetAddress> ConnectToCameraCmd => connectToCameraCmd ?? (connectToCameraCmd = new RelayCommand<EthernetAddress>((p) => ConnectToCamera(p), p =>
    {
        return !(null == p || !IsConnected.IsOff());
    }));
    RelayCommand<EthernetAddress> connectToCameraCmd;

    public RelayCommand DisconnectCmd => disconnectCmd ?? (disconnectCmd = new RelayCommand(Disconnect, () => IsConnected.IsOn()));
    RelayCommand disconnectCmd;

    #endregion -- Cmrs --

    #region -- Props --

    [Savable]
    public string IPAddress
    {
        get => ipAddress;
        set
        {
            if (Set(nameof(IPAddress), ref ipAddress, value))
                settingsService.Update(nameof(IPAddress), value);
        }
    }
    string ipAddress;

    /// <summary>
    /// Null while a connection attempt is in progress and false after a failed one; changes are
    /// forwarded through IsConnectedChanged.
    /// </summary>
    public bool? IsConnected
    {
        get => isConnected;
        private set
        {
            if (Set(nameof(IsConnected), ref isConnected, value))
                IsConnectedChanged?.Invoke(this, value);
        }
    }
    bool? isConnected = false;

    #endregion -- Props --

    #region -- Funcs --
    

    async void Connect()
    {
        if (string.IsNullOrEmpty(IPAddress))
        {
            dialog.Show("No IP Address provided", Application.Name);
            return;
        }

        if (null == communicator)
            return;

        // The dot check sends dotless text, such as a bare host name, to DNS lookup instead of IP
        // parsing.
        if (IPAddress.Contains(".") && System.Net.IPAddress.TryParse(IPAddress, out System.Net.IPAddress address))
        {
            ConnectToCamera(new EthernetAddress(address, 8888));
            return;
        }

        try
        {
            if (IPAddress.ToLower().StartsWith("http://"))
                IPAddress = IPAddress.Substring("http://".Length);

            var host = await Dns.GetHostEntryAsync(IPAddress);

            // An empty address list makes First throw, which lands in the catch and the failure
            // dialog.
            ConnectToCamera(new EthernetAddress(host.AddressList.First(), 8888));
            return;
        }
        catch
        {
        }

        dialog.Show($"Could not locate a camera at '{IPAddress}'!", Application.Name);
    }

    async void ConnectToCamera(EthernetAddress p)
    {
        if (null == p)
            return;

        if (null == communicator)
            return;

        if (communicator.IsConnected)
        {
            dialog.Show("Already Connected!?", Application.Name);
            return;
        }

        IsConnected = null;

        // Stores the resolved numeric address, so a host name entry is replaced by its IP and
        // saved.
        IPAddress = p.Address.ToString();

        await communicator?.ConnectAsync(p);

        // On success IsConnected is not set here and stays null unless the IsConnectedChanged
        // subscription changes it.
        if (!communicator.IsConnected)
        {
            IsConnected = false;
            dialog.Show($"Could not connect to camera at {IPAddress}:{8888}", Application.Name);
        }
    }
    #endregion -- Funcs --
}
