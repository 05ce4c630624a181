/*
 * A view model mirrors a connected camera's state as observable properties and exposes lazily
 * built commands for the view to bind to. The constructor wires communicator and camera-info
 * events to handlers and reads the feature toggles once. Property setters use MvvmLight's Set, and
 * several chain into derived state: recording, burst and preset changes recompute CanRecord,
 * storage-related settings call SetSDState, and shutter bounds rebuild the shutter list. On a
 * connection change, ResetCamera either clears the view model or requests camera info and then
 * state. CheckFirmware compares the camera's versions with the application's bundled ones and can
 * offer an update by starting a process.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using SoldeNia.Core.Models;
using SoldeNia.Standard.Attributes;
using SymeBex;
using SymeBex.Attributes;
using SymeBex.Communicators.Interfaces;
using SymeBex.Converters;
using SymeBex.Enums;
using SymeBex.Extras;
using SymeBex.Extras.Messaging.Interfaces;
using SymeBex.Interfaces;
using SymeBex.Messaging.Interfaces;
using SymeBex.Messaging.Models;
using SymeBex.Models;
using SymeBex.Settings;
using SymeBex.Settings.Interfaces;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Net;
using System.Diagnostics;
using SymeBex.Communicators.DataTypes;
using SoldeNia.Standard.Extensions;
using System.Collections.ObjectModel;
using SymeBex.Extensions;
using Views;

public sealed partial class CameraViewModel : GalaSoft.MvvmLight.ObservableObject, INotifier
{
    /// <summary>
    /// The four services are injected once in the constructor and kept for the instance's lifetime.
    /// </summary>
    private readonly ICommunicator communicator;
    private readonly IDialogService dialogService;
    private readonly IDispatcher dispatcher;
    private readonly CameraInfoViewModel cameraInfo;
    /// <summary>
    /// Read by the AmbientTemp and CPUTemp setters before they open an alarm dialog, and set to
    /// true while that dialog call runs.
    /// </summary>
    private bool isShowingMessage;
    private RelayCommand? spareCmd;
    private string pendingText = string.Empty;
    private EventHandler<bool?>? nullableStateHandler;
    private EventHandler? changedHandler;
    private EventHandler<string>? firstStringHandler;
    private EventHandler<string>? secondStringHandler;
    private EventHandler<string>? thirdStringHandler;

    /// <summary>
    /// The event subscriptions made here are never removed in the code shown, so the communicator
    /// and cameraInfo keep references to this instance. The feature toggles are read only at this
    /// point.
    /// </summary>
    public CameraViewModel(ICommunicator communicator, ISettingsService settingsService, string appVersion, IDialogService dialogService, IHelpService helpService, IDispatcher dispatcher, CameraInfoViewModel cameraInfo, FeatureToggler featureToggler)
    {
        this.communicator = communicator;
        this.dispatcher = dispatcher;
        this.cameraInfo = cameraInfo;
        this.dialogService = dialogService;
        communicator.DataReceived += Communicator_DataReceived;
        communicator.IsConnectedChanged += Communicator_IsConnectedChanged;
        // IsSendingChanged is wired straight to UpdateCommandStates, so command state is
        // re-evaluated every time the communicator's sending state changes.
        communicator.IsSendingChanged += UpdateCommandStates;
        cameraInfo.AddCameraGenerationChangedHandler(CameraInfo_CameraGenerationChanged);
        depthFeatureToggle = featureToggler.IsFeatureOn(StringTable.Get(-126126268));
        dataManagementFeatureToggle = featureToggler.IsFeatureOn(StringTable.Get(-126126324));
        altimeterFeatureToggle = featureToggler.IsFeatureOn(StringTable.Get(-126126218));
        // Unlike the other toggles, which fill readonly fields, this one goes through its public
        // property and so raises a change notification.
        TiltFeatureToggle = featureToggler.IsFeatureOn(StringTable.Get(-126126307));
        rollFeatureToggle = featureToggler.IsFeatureOn(StringTable.Get(-126126251));
    }

    public event EventHandler<NotifyEventArgs>? Notify;

    private string _aeState;
    public string AEState
    {
        get => _aeState;
        // MvvmLight's Set returns true only when the value actually changed, and only then raises
        // PropertyChanged under the given name. Several setters below rely on that return value.
        set => Set(StringTable.Get(-126126285), ref _aeState, value);
    }

    private readonly bool altimeterFeatureToggle;
    public bool AltimeterFeatureToggle => altimeterFeatureToggle;

    private double _altitude;
    public double Altitude
    {
        get => _altitude;
        set => Set(StringTable.Get(-126126303), ref _altitude, value);
    }

    private float _ambientTemp;
    public float AmbientTemp
    {
        get => _ambientTemp;
        set
        {
            // The reading is rounded through Convert.ToInt32 before it is stored, using
            // round-half-to-even, so 41.5 is stored as 42 and 40.5 as 40. The alarm fires only
            // when the stored value changed and reached the second alarm limit.
            if (Set(StringTable.Get(-126126882), ref _ambientTemp, Convert.ToInt32(value)) && _ambientTemp >= new ThresholdBrushConverter().GetSecondAlarmLimit() && !isShowingMessage)
            {
                isShowingMessage = true;
                // An OK-only dialog, so its result is discarded.
                _ = dialogService.ShowDialog(string.Format(StringTable.Get(-126126912), _ambientTemp), StringTable.Get(-126127019), System.Windows.MessageBoxButton.OK);
                isShowingMessage = false;
            }
        }
    }

    private string _appVersion = string.Empty;
    public string AppVersion
    {
        get => _appVersion;
        set => Set(StringTable.Get(-126142432), ref _appVersion, value);
    }

    private int _bitRate;
    public int BitRate
    {
        get => _bitRate;
        set
        {
            _ = Set(StringTable.Get(-126126988), ref _bitRate, value);
            // The Set result is ignored, so SetSDState runs on every assignment, even when the
            // value did not change.
            SetSDState();
        }
    }

    private bool _canRecord;
    public bool CanRecord
    {
        get => _canRecord;
        set => Set(StringTable.Get(-126127006), ref _canRecord, value);
    }

    private bool _canTakePicture = true;
    public bool CanTakePicture
    {
        get => _canTakePicture;
        set => Set(StringTable.Get(-126127086), ref _canTakePicture, value);
    }

    private float _cpuTemp;
    public float CPUTemp
    {
        get => _cpuTemp;
        set
        {
            // The incoming value is in tenths: 523 is rounded to an int and divided by 10.0 to
            // give 52.3. It is checked against the first alarm limit, whereas AmbientTemp uses the
            // second.
            if (Set(StringTable.Get(-126127047), ref _cpuTemp, (float)(Convert.ToInt32(value) / 10.0)) && _cpuTemp >= new ThresholdBrushConverter().FirstAlarmLimit && !isShowingMessage)
            {
                isShowingMessage = true;
                if (dialogService.ShowDialog(string.Format(StringTable.Get(-126127049), CPUTemp), StringTable.Get(-126127019), System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.Yes)
                {
                    // Sent only when the user answers Yes; the send is started but not awaited.
                    _ = communicator.SendAsync(StringTable.Get(-126126683));
                }
                isShowingMessage = false;
            }
        }
    }

    private readonly bool dataManagementFeatureToggle;
    public bool DataManagementFeatureToggle => dataManagementFeatureToggle;

    private double _depth;
    public double Depth
    {
        get => _depth;
        set => Set(StringTable.Get(-126126773), ref _depth, value);
    }

    private readonly bool depthFeatureToggle;
    public bool DepthFeatureToggle => depthFeatureToggle;

    private double _diskSpaceRemainingGB;
    public double DiskSpaceRemainingGB
    {
        get => _diskSpaceRemainingGB;
        set
        {
            _ = Set(StringTable.Get(-126126777), ref _diskSpaceRemainingGB, value);
            SetSDState();
        }
    }

    private RelayCommand? exposureDownCmd;
    /// <summary>
    /// Commands are built on first access and then cached. The final false is MvvmLight's
    /// keepTargetAlive, so the command holds only a weak reference to the target of its delegates.
    /// </summary>
    public RelayCommand ExposureDownCmd => exposureDownCmd ?? (exposureDownCmd = new RelayCommand(ExposureDown, CanExposureDown, false));

    private RelayCommand? exposureUpCmd;
    public RelayCommand ExposureUpCmd => exposureUpCmd ?? (exposureUpCmd = new RelayCommand(ExposureUp, CanExposureUp, false));

    private int _exposureValue;
    public int ExposureValue
    {
        get => _exposureValue;
        set => Set(StringTable.Get(-126126752), ref _exposureValue, value);
    }

    private RelayCommand? getDataCmd;
    public RelayCommand GetDataCmd => getDataCmd ?? (getDataCmd = new RelayCommand(GetData, false));

    private bool _hasAltitudeSensor;
    public bool HasAltitudeSensor
    {
        get => _hasAltitudeSensor;
        set => _ = Set(StringTable.Get(-126149404), ref _hasAltitudeSensor, value);
    }

    private bool _hasDepthSensor;
    public bool HasDepthSensor
    {
        get => _hasDepthSensor;
        set => Set(StringTable.Get(-126126828), ref _hasDepthSensor, value);
    }

    private bool _hasRoll;
    public bool HasRoll
    {
        get => _hasRoll;
        set => Set(StringTable.Get(-126126789), ref _hasRoll, value);
    }


    private bool _hasTilt;
    public bool HasTilt
    {
        get => _hasTilt;
        set => Set(StringTable.Get(-126126807), ref _hasTilt, value);
    }

    private string _imageFormat;
    public string ImageFormat
    {
        get => _imageFormat;
        set
        {
            // Only a real change of format resets the zoom or touches SD state.
            if (Set(StringTable.Get(-126126809), ref _imageFormat, value))
            {
                if (value == StringTable.Get(-126127415))
                {
                    // For one particular format, the zoom level is put back to 1.0 before the zoom
                    // command runs.
                    ZoomLevel = 1.0;
                    ZoomCmd.Execute(1);
                }
                SetSDState();
            }
        }
    }

    private bool _is4K;
    public bool Is4K
    {
        get => _is4K;
        private set
        {
            if (Set(StringTable.Get(-126127367), ref _is4K, value))
            {
                // CanRecord is false while IsRecording is null. Otherwise it is true unless the
                // preset is 4K and IsBursting is not explicitly false. For example, with Is4K
                // true, IsBursting null gives false and IsBursting false gives true.
                CanRecord = IsRecording != null && (!Is4K || IsBursting == false);
            }
        }
    }

    private bool? _isAutoExposure;
    public bool? IsAutoExposure
    {
        get => _isAutoExposure;
        set => Set(StringTable.Get(-126127374), ref _isAutoExposure, value);
    }


    private bool? _isBursting;
    public bool? IsBursting
    {
        get => _isBursting;
        set
        {
            // CanRecord is recomputed even when the value did not change. Entering burst mode
            // always re-enables picture taking.
            _ = Set(StringTable.Get(-126127463), ref _isBursting, value);
            if (value == true)
            {
                CanTakePicture = true;
            }
            CanRecord = IsRecording != null && (!Is4K || IsBursting == false);
        }
    }

    private int _iso = 50;
    public int ISO
    {
        get => _iso;
        set
        {
            if (Set(StringTable.Get(-126127480), ref _iso, value))
            {
                // After an ISO change, the up and down commands re-query their CanIsoUp and
                // CanIsoDown predicates.
                ISOUpCmd.RaiseCanExecuteChanged();
                ISODownCmd.RaiseCanExecuteChanged();
            }
        }
    }

    private RelayCommand? isoDownCmd;
    public RelayCommand ISODownCmd => isoDownCmd ?? (isoDownCmd = new RelayCommand(IsoDown, CanIsoDown, false));


    private RelayCommand? isoUpCmd;
    public RelayCommand ISOUpCmd => isoUpCmd ?? (isoUpCmd = new RelayCommand(IsoUp, CanIsoUp, false));

    private readonly ObservableCollection<int> isoValues = new ObservableCollection<int>();
    public ObservableCollection<int> ISOValues => isoValues;

    private bool _isPoweringDown;
    public bool IsPoweringDown
    {
        get => _isPoweringDown;
        set => Set(StringTable.Get(-126127486), ref _isPoweringDown, value);
    }

    private bool _isRebooting;
    public bool IsRebooting
    {
        get => _isRebooting;
        set => Set(StringTable.Get(-126127447), ref _isRebooting, value);
    }

    private bool? isRecording = false;
    public bool? IsRecording
    {
        get => isRecording;
        set
        {
            if (Set(StringTable.Get(-126150426), ref isRecording, value))
            {
                if (value == null)
                {
                    CanRecord = false;
                }
                else
                {
                    // IsRecording is known to be non-null in this branch, so this is the same rule
                    // the Is4K and IsBursting setters apply.
                    CanRecord = !Is4K || IsBursting == false;
                }
            }
        }
    }

    private bool _isSaving;
    public bool IsSaving
    {
        get => _isSaving;
        set => Set(StringTable.Get(-126127525), ref _isSaving, value);
    }

    private bool _isSending;
    public bool IsSending
    {
        get => _isSending;
        set => Set(StringTable.Get(-126152029), ref _isSending, value);
    }

    private int _jpegQuality;
    public int JPEGQuality
    {
        get => _jpegQuality;
        set
        {
            _ = Set(StringTable.Get(-126127544), ref _jpegQuality, value);
            SetSDState();
        }
    }

    private string _jpegResolution;
    public string JPEGResolution
    {
        get => _jpegResolution;
        set
        {
            _ = Set(StringTable.Get(-126127494), ref _jpegResolution, value);
            SetSDState();
        }
    }

    private string _lastPictureSaved;
    public string LastPictureSaved
    {
        get => _lastPictureSaved;
        set => Set(StringTable.Get(-126127519), ref _lastPictureSaved, value);
    }

    private string _lastVideoSaved;
    public string LastVideoSaved
    {
        get => _lastVideoSaved;
        set => Set(StringTable.Get(-126127594), ref _lastVideoSaved, value);
    }

    private string _lensType;
    public string LensType
    {
        get => _lensType;
        set => Set(StringTable.Get(-126127555), ref _lensType, value);
    }

    private int _maxExposureValue;
    public int MaxExposureValue
    {
        get => _maxExposureValue;
        set => Set(StringTable.Get(-126126164), ref _maxExposureValue, value);
    }

    private long _maxShutter;
    public long MaxShutter
    {
        get => _maxShutter;
        set
        {
            if (Set(StringTable.Get(-126126108), ref _maxShutter, value))
            {
                // Changing either shutter bound rebuilds ShutterSpeeds through
                // UpdateShutterSpeeds. That matters because ShutterSpeed snaps to that list.
                UpdateShutterSpeeds();
            }
        }
    }

    private int _minExposureValue;
    public int MinExposureValue
    {
        get => _minExposureValue;
        set => Set(StringTable.Get(-126126201), ref _minExposureValue, value);
    }

    private long _minShutter;
    public long MinShutter
    {
        get => _minShutter;
        set
        {
            if (Set(StringTable.Get(-126126091), ref _minShutter, value))
            {
                UpdateShutterSpeeds();
            }
        }
    }

    private VideoFormat preset;
    [PropertyConverter(typeof(StringToVideoFormat))]
    [Converter(typeof(StringToVideoFormat))]
    public VideoFormat Preset
    {
        get => preset;
        set
        {
            _ = Set(StringTable.Get(-126127574), ref preset, value);
            // Is4K has a private setter and is derived here purely from the preset: only
            // VideoFormat.UHD counts as 4K.
            Is4K = value == VideoFormat.UHD;
        }
    }

    private TimeSpan _recordingDuration = default;
    [Converter(typeof(StringToTimeSpan))]
    public TimeSpan RecordingDuration
    {
        get => _recordingDuration;
        set => Set(StringTable.Get(-126127143), ref _recordingDuration, value);
    }

    private RelayCommand<string>? recordToggleCmd;
    public RelayCommand<string> RecordToggleCmd => recordToggleCmd ?? (recordToggleCmd = new RelayCommand<string>(ToggleRecording, false));

    private double _roll;
    public double Roll
    {
        get => _roll;
        set => Set(StringTable.Get(-126127167), ref _roll, value);
    }

    private readonly bool rollFeatureToggle;
    public bool RollFeatureToggle => rollFeatureToggle;

    private string _romVersion = string.Empty;
    public string RomVersion
    {
        get => _romVersion;
        set => Set(StringTable.Get(-126141997), ref _romVersion, value);
    }

    private bool sdIsEnabled;
    public bool SDIsEnabled
    {
        get => sdIsEnabled;
        set => Set(StringTable.Get(-126127110), ref sdIsEnabled, value);
    }

    private RelayCommand<string>? sendCmd;
    public RelayCommand<string> SendCmd => sendCmd ?? (sendCmd = new RelayCommand<string>(Send, false));

    private string serialAddress;
    public string SerialAddress
    {
        get => serialAddress;
        set => Set(StringTable.Get(-126127124), ref serialAddress, value);
    }

    private RelayCommand<bool>? setExposureCmd;
    public RelayCommand<bool> SetExposureCmd => setExposureCmd ?? (setExposureCmd = new RelayCommand<bool>(SetAutoExposure, false));

    private RelayCommand<int>? setExposureValueCmd;
    public RelayCommand<int> SetExposureValueCmd => setExposureValueCmd ?? (setExposureValueCmd = new RelayCommand<int>(SetExposureValue, false));

    private TimeSpan _shutdownTimeRemaining = default(TimeSpan);
    [Converter(typeof(StringToTimeSpan))]
    public TimeSpan ShutdownTimeRemaining
    {
        get => _shutdownTimeRemaining;
        set => Set(StringTable.Get(-126127216), ref _shutdownTimeRemaining, value);
    }

    private RelayCommand? shutterDownCmd;
    public RelayCommand ShutterDownCmd => shutterDownCmd ?? (shutterDownCmd = new RelayCommand(ShutterDown, CanShutterDown, false));

    private Fraction _shutterSpeed;
    [Converter(typeof(FractionToNanoSeconds))]
    public Fraction ShutterSpeed
    {
        get => _shutterSpeed;
        set
        {
            // While the speed list is empty, assignments are dropped and the previous value stays.
            if (ShutterSpeeds == null || ShutterSpeeds.Count == 0)
            {
                return;
            }

            // Only the denominator is used: it is matched through Nearest against the list's
            // denominators and stored with numerator 1. So an incoming 3/100 becomes 1/d, with d
            // chosen for 100 alone.
            int nearest = ShutterSpeeds.Select(speed => speed.Denominator).Nearest(value.Denominator);
            _ = Set(StringTable.Get(-126127172), ref _shutterSpeed, new Fraction(1, nearest));
        }
    }

    private readonly ObservableCollection<Fraction> shutterSpeeds = new ObservableCollection<Fraction>();
    public ObservableCollection<Fraction> ShutterSpeeds => shutterSpeeds;

    private RelayCommand? shutterUpCmd;
    public RelayCommand ShutterUpCmd => shutterUpCmd ?? (shutterUpCmd = new RelayCommand(ShutterUp, CanShutterUp, false));

    private readonly ObservableDictionary<string, string> state = new ObservableDictionary<string, string>();
    public ObservableDictionary<string, string> State => state;

    private int _staticFallbackSeconds;
    public int StaticFallbackSeconds
    {
        get => _staticFallbackSeconds;
        set => Set(StringTable.Get(-126127199), ref _staticFallbackSeconds, value);
    }

    private string _stillsRemaining;
    public string StillsRemaining
    {
        get => _stillsRemaining;
        set => Set(StringTable.Get(-126127283), ref _stillsRemaining, value);
    }

    private double _tilt;
    public double Tilt
    {
        get => _tilt;
        set => Set(StringTable.Get(-126130574), ref _tilt, value);
    }


    private bool _tiltFeatureToggle;
    public bool TiltFeatureToggle
    {
        get => _tiltFeatureToggle;
        set => Set(StringTable.Get(-126127245), ref _tiltFeatureToggle, value);
    }

    private RelayCommand? toggleBurstStillCmd;
    public RelayCommand ToggleBurstStillCmd => toggleBurstStillCmd ?? (toggleBurstStillCmd = new RelayCommand(ToggleBurstStill, false));

    private RelayCommand? updateIsoCmd;
    public RelayCommand UpdateIsoCmd => updateIsoCmd ?? (updateIsoCmd = new RelayCommand(UpdateIso, CanUpdateIso, false));

    private RelayCommand? zoomCmd;
    public RelayCommand ZoomCmd => zoomCmd ?? (zoomCmd = new RelayCommand(Zoom, false));

    private double _zoomLevel = 1.0;
    public double ZoomLevel
    {
        get => _zoomLevel;
        // The level is clamped to 1 through 20 before storing, so 25 is stored as 20 and 0.5 as 1.
        set => Set(StringTable.Get(-126127333), ref _zoomLevel, value.Clamp(1, 20));
    }

    /// <summary>
    /// async void, so any exception from RefreshState cannot be observed by the caller.
    /// </summary>
    private async void Startup()
    {
        await RefreshState();
    }

    /// <summary>
    /// async void, so callers cannot await the requests below, and any exception from them cannot
    /// be observed by the caller.
    /// </summary>
    private async void ResetCamera(bool isConnected)
    {
        // On disconnect, only local values are reset and nothing is sent. The camera generation on
        // the shared cameraInfo is cleared as well.
        if (!isConnected)
        {
            IsRecording = false;
            IsAutoExposure = null;
            IsPoweringDown = false;
            IsRebooting = false;
            AppVersion = string.Empty;
            RomVersion = string.Empty;
            cameraInfo.CameraGeneration = string.Empty;
            return;
        }

        // On connect, camera info is requested before state is refreshed, and each step is awaited
        // so they run in that order.
        StaticFallbackSeconds = 0;
        await RequestCameraInfo();
        await RefreshState();
    }

    /// <summary>
    /// The five sends are awaited one after another, so they leave in this order. Four of the keys
    /// are the same ones used as property names by MinShutter, MaxShutter, MinExposureValue and
    /// MaxExposureValue.
    /// </summary>
    private async Task SendSettings()
    {
        await communicator.SendAsync(StringTable.Get(-126126091));
        await communicator.SendAsync(StringTable.Get(-126126108));
        await communicator.SendAsync(StringTable.Get(-126126185));
        await communicator.SendAsync(StringTable.Get(-126126201));
        await communicator.SendAsync(StringTable.Get(-126126164));
    }

    /// <summary>
    /// The check stops early when a debugger is attached, when the bundled versions are both empty,
    /// when any camera value is unknown, or when both camera versions exactly match the bundled
    /// ones.
    /// </summary>
    private async Task CheckFirmware()
    {
        if (Debugger.IsAttached)
        {
            return;
        }
        if (MainApplication.GetAppVersion() == string.Empty && MainApplication.RomVersion == string.Empty)
        {
            return;
        }
        if (string.IsNullOrEmpty(AppVersion) || string.IsNullOrEmpty(RomVersion) || string.IsNullOrEmpty(cameraInfo.CameraGeneration))
        {
            return;
        }
        if (AppVersion == MainApplication.GetAppVersion() && RomVersion == MainApplication.RomVersion)
        {
            return;
        }
        // When the pattern matches, only the matched part of RomVersion is parsed; otherwise the
        // whole string is parsed.
        Match match = Regex.Match(RomVersion, StringTable.Get(-126130062));
        // TryParse results are discarded. A version that fails to parse leaves its variable as
        // declared by the out parameter, which the checks below treat as null for the camera's
        // versions.
        _ = SoldeNiaVersion.TryParse(AppVersion, out SoldeNiaVersion? appVersion);
        _ = SoldeNiaVersion.TryParse(match.Success ? match.Value : RomVersion, out SoldeNiaVersion? romVersion);
        _ = SoldeNiaVersion.TryParse(MainApplication.GetAppVersion(), out SoldeNiaVersion? latestAppVersion);
        _ = SoldeNiaVersion.TryParse(MainApplication.RomVersion, out SoldeNiaVersion? latestRomVersion);
        _ = SoldeNiaVersion.TryParse(MainApplication.GetGen1Version(), out SoldeNiaVersion? latestGen1Version);
        // One camera generation is handled entirely by ShowGen1FirmwareNotice, and its version
        // check there is made against the Gen1 version rather than the ROM version.
        if (cameraInfo.CameraGeneration == StringTable.Get(-126151885))
        {
            ShowGen1FirmwareNotice(appVersion, romVersion, latestAppVersion, latestGen1Version);
        }
        else if (appVersion == null || romVersion == null || latestAppVersion > appVersion || latestRomVersion > romVersion)
        {
            // An address exists only for an Ethernet connection. For any other communicator it is
            // null and the simpler prompt is used.
            IPAddress? address = (communicator.Address as EthernetAddress)?.Address;
            // The package path is three table strings joined together, with the middle part chosen
            // by whether LensType equals one particular value.
            string packagePath = StringTable.Get(-126130152) + (LensType == StringTable.Get(-126130130) ? StringTable.Get(-126129705) : StringTable.Get(-126129704)) + StringTable.Get(-126129722);
            if (address == null)
            {
                if (dialogService.ShowDialog(StringTable.Get(-126129678), StringTable.Get(-126126392), System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.Yes)
                {
                    // Without an address, the process gets only the package path as its argument.
                    _ = Process.Start(StringTable.Get(-126126346), packagePath);
                }
            }
            else if (dialogService.ShowDialog(StringTable.Get(-126126504), StringTable.Get(-126126392), System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.Yes)
            {
                // With an address, the format string combines the package path and the camera's IP
                // address into the process arguments.
                _ = Process.Start(StringTable.Get(-126126346), string.Format(StringTable.Get(-126126137), packagePath, address));
            }
        }
    }

    private async Task RequestState()
    {
        // A single request is sent; no reply is read here.
        await communicator.SendAsync(StringTable.Get(-126132166));
    }
}
