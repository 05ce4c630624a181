/*
 * Keeps a list of addresses and one active address. Lazily created commands pass an address string
 * to ActivateAddress, AddAddressAction or RemoveAddress. Changing ActiveAddress writes a suffix
 * into the Append property of the shared serial object. The constructor stores its services and
 * calls RefreshAddresses once.
 */
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using SymeBex.Extras.Communicators;
using SymeBex.Interfaces;
using SymeBex.Settings.Interfaces;

public sealed partial class NetworkAddressViewModel : ObservableObject
{
    #region Fields

    private readonly SoldeNiaObservableSerial serial;
    private readonly IDispatcher dispatcher;
    private readonly ISettingsService settingsService;
    private RelayCommand<string> activateAddressCmd;
    private RelayCommand<string> addAddressCommand;
    private RelayCommand<string> removeAddressCmd;
    private string activeAddress = string.Empty;
    /// <summary>
    /// Readonly and exposed as the same instance, so views bound to Addresses see items added or
    /// removed in place.
    /// </summary>
    private readonly ObservableCollection<string> addresses = new ObservableCollection<string>();

    #endregion Fields

    #region Constructors

    public NetworkAddressViewModel(ISettingsService settingsService, SoldeNiaObservableSerial serial, IDispatcher dispatcher)
    {
        this.settingsService = settingsService;
        this.serial = serial;
        this.dispatcher = dispatcher;

        RefreshAddresses();
    }

    #endregion Constructors

    #region Properties

    public RelayCommand<string> ActivateAddressCmd
    {
        get
        {
            return activateAddressCmd ?? (activateAddressCmd = new RelayCommand<string>(ActivateAddress));
        }
    }

    public string ActiveAddress
    {
        get
        {
            return activeAddress;
        }
        set
        {
            if (Set(ref activeAddress, value))
            {
                // Runs only on an actual change. Null or empty clears Append; otherwise Append
                // becomes a carriage return followed by the address, so "12" gives "\r12".
                serial.Append = string.IsNullOrEmpty(value) ? string.Empty : "\r" + ActiveAddress;
            }
        }
    }

    public RelayCommand<string> AddAddressCmd
    {
        get
        {
            return addAddressCommand ?? (addAddressCommand = new RelayCommand<string>(AddAddressAction));
        }
    }

    public ObservableCollection<string> Addresses
    {
        get
        {
            return addresses;
        }
    }

    public RelayCommand<string> RemoveAddressCmd
    {
        get
        {
            return removeAddressCmd ?? (removeAddressCmd = new RelayCommand<string>(RemoveAddress));
        }
    }

    #endregion Properties
}
