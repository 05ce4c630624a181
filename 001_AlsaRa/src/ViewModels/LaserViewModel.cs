/*
 * Bindable laser state (attached auxiliary device, on/off, TTL inversion, brightness) plus
 * commands that run LaserOn, LaserOff, SendInvertTtl, SendLaserBrightness and Send. The property
 * setters only store the value and raise PropertyChanged when it differs, sending nothing to the
 * device, so the commands are what act on it. Each command is created on first read and cached in
 * its field.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using SymeBex.Communicators.DataTypes;
using SymeBex.Communicators.Interfaces;
using AlsaRa.Models;
using SymeBex.Enums;
using SymeBex.Extras;
using SymeBex.Settings.Interfaces;

public sealed partial class LaserViewModel : GalaSoft.MvvmLight.ObservableObject
{
    #region Private Readonly Variables
    private readonly ICommunicator _communicator;
    #endregion

    #region Private Fields
    private string _attachedDevice = string.Empty;
    private bool _isLaserOn;
    private bool _invertTtl;
    private int _brightness;
    private RelayCommand? _laserOnCmd;
    private RelayCommand? _laserOffCmd;
    private RelayCommand? _ttlCmd;
    private RelayCommand? _brightnessCmd;
    private RelayCommand<string>? _sendCmd;
    #endregion

    #region Constructors
    public LaserViewModel(ICommunicator communicator, ISettingsService settingsService, SymeBex.Extras.Messaging.Interfaces.IDialogService dialogService,
                          SymeBex.Extras.Messaging.Interfaces.IHelpService helpService)
    {
        _communicator = communicator;
    }
    #endregion

    #region Properties
    public string AttachedAuxDevice
    {
        get => _attachedDevice;
        set => Set(nameof(AttachedAuxDevice), ref _attachedDevice, value);
    }
    public bool IsLaserOn { get => _isLaserOn; set => Set(nameof(IsLaserOn), ref _isLaserOn, value); }
    public bool InvertTtl { get => _invertTtl; set => Set(nameof(InvertTtl), ref _invertTtl, value); }
    public int LaserBrightness { get => _brightness; set => Set(nameof(LaserBrightness), ref _brightness, value); }
    /// <summary>
    /// The ?? assignment here and the ??= form below both build each command once; false leaves the
    /// command with only a weak reference to this view model's method.
    /// </summary>
    public RelayCommand LaserOffCmd => _laserOffCmd ?? (_laserOffCmd = new RelayCommand(LaserOff, false));
    public RelayCommand LaserOnCmd => _laserOnCmd ?? (_laserOnCmd = new RelayCommand(LaserOn, false));
    public RelayCommand InvertTtlCmd => _ttlCmd ?? (_ttlCmd = new RelayCommand(SendInvertTtl, false));
    public RelayCommand LaserBrightnessCmd => _brightnessCmd ?? (_brightnessCmd = new RelayCommand(SendLaserBrightness, false));
    /// <summary>
    /// The string parameter from the binding is passed straight to Send.
    /// </summary>
    public RelayCommand<string> SendCmd => _sendCmd ??= new RelayCommand<string>(Send, false);
    #endregion
}
