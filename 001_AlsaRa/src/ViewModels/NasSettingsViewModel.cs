/*
 * Holds the NAS connection fields shown in the view: address, path, protocol, security flag,
 * username, password and status. Each has a lazily created RelayCommand that calls a matching Send
 * method, and ToggleConnectionCmd calls ToggleConnection. NasStatus controls ButtonEnabled, which
 * turns false for two particular status values. The constructor stores the communicator.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using SymeBex.Communicators.Interfaces;
using SymeBex.Settings.Interfaces;

public sealed partial class NasSettingsViewModel : ObservableObject
{
    #region Fields

    private bool buttonEnabled;
    private ICommunicator communicator;
    private bool nasEnabled;
    private string nasIP;
    private RelayCommand nasIPCmd;
    private string nasPath;
    private RelayCommand nasPathCmd;
    private string nasProtocol;
    private RelayCommand nasProtocolCmd;
    private bool nasSecurity;
    private RelayCommand nasSecurityCmd;
    private string nasPassword;
    private RelayCommand passwordCmd;
    private RelayCommand toggleConnectionCmd;
    private string nasUsername;
    private RelayCommand usernameCmd;
    /// <summary>
    /// Initialising the field skips the NasStatus setter, so ButtonEnabled stays false until
    /// NasStatus is first assigned.
    /// </summary>
    private string nasStatus = StringTable.Get(-126154680);

    #endregion Fields

    #region Constructors

    public NasSettingsViewModel(ICommunicator communicator, ISettingsService settingsService)
    {
        this.communicator = communicator;
    }

    #endregion Constructors

    #region Properties

    public bool ButtonEnabled
    {
        get
        {
            return buttonEnabled;
        }
        set
        {
            Set(ref buttonEnabled, value);
        }
    }

    public bool NasEnabled
    {
        get
        {
            return nasEnabled;
        }
        set
        {
            Set(ref nasEnabled, value);
        }
    }

    public string NasIP
    {
        get
        {
            return nasIP;
        }
        set
        {
            // An incoming value equal to this StringTable entry is stored as an empty string
            // instead; any other value, null included, is stored as given.
            Set(ref nasIP, value == StringTable.Get(-126131718) ? string.Empty : value);
        }
    }

    public RelayCommand NasIPCmd
    {
        get
        {
            // Each command here is built on first read and reused after that.
            return nasIPCmd ?? (nasIPCmd = new RelayCommand(SendNasIP));
        }
    }

    public string NasPassword
    {
        get
        {
            return nasPassword;
        }
        set
        {
            Set(ref nasPassword, value);
        }
    }

    public string NasPath
    {
        get
        {
            return nasPath;
        }
        set
        {
            // Applies the same substitution as NasIP, using the same entry.
            Set(ref nasPath, value == StringTable.Get(-126131718) ? string.Empty : value);
        }
    }

    public RelayCommand NasPathCmd
    {
        get
        {
            return nasPathCmd ?? (nasPathCmd = new RelayCommand(SendNasPath));
        }
    }

    public string NasProtocol
    {
        get
        {
            return nasProtocol;
        }
        set
        {
            Set(ref nasProtocol, value);
        }
    }

    public RelayCommand NasProtocolCmd
    {
        get
        {
            return nasProtocolCmd ?? (nasProtocolCmd = new RelayCommand(SendNasProtocol));
        }
    }

    public bool NasSecurity
    {
        get
        {
            return nasSecurity;
        }
        set
        {
            Set(ref nasSecurity, value);
        }
    }

    public RelayCommand NasSecurityCmd
    {
        get
        {
            return nasSecurityCmd ?? (nasSecurityCmd = new RelayCommand(SendNasSecurity));
        }
    }

    public string NasStatus
    {
        get
        {
            return nasStatus;
        }
        set
        {
            Set(ref nasStatus, value);
            // Runs after every assignment, even when Set sees no change. ButtonEnabled is false
            // when the status equals either of two StringTable entries and true for anything else,
            // including null.
            ButtonEnabled = !(value == StringTable.Get(-126154733) || value == StringTable.Get(-126154750));
        }
    }

    public string NasUsername
    {
        get
        {
            return nasUsername;
        }
        set
        {
            Set(ref nasUsername, value);
        }
    }

    public RelayCommand PasswordCmd
    {
        get
        {
            return passwordCmd ?? (passwordCmd = new RelayCommand(SendPassword));
        }
    }

    public RelayCommand ToggleConnectionCmd
    {
        get
        {
            return toggleConnectionCmd ?? (toggleConnectionCmd = new RelayCommand(ToggleConnection));
        }
    }

    public RelayCommand UsernameCmd
    {
        get
        {
            return usernameCmd ?? (usernameCmd = new RelayCommand(SendUsername));
        }
    }

    #endregion Properties
}
