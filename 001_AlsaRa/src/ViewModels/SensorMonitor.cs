/*
 * Gathers a device's status readings (battery, power, temperatures, storage, network and version
 * details) into bindable properties, several of which rescale or format the raw value when set.
 * Construction seeds display defaults, reads this application's own product version, subscribes to
 * communicator data, connection and network-availability events, and starts a delayed online check
 * in the background. The current and voltage setters each recompute Wattage, so updating either
 * refreshes the power figure. A separate routine queries the unit ID and storage key and writes
 * the key to a log.
 */
using System;
using System.Diagnostics;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using SymeBex;
using SymeBex.Attributes;
using SymeBex.Communicators.DataTypes;
using SymeBex.Communicators.Interfaces;
using SymeBex.Converters;
using SymeBex.Extras.Messaging.Interfaces;
using SymeBex.Helpers;
using SymeBex.Settings.Interfaces;

public sealed partial class SensorMonitor : ObservableObject
{
    readonly ICommunicator _communicator;

    string _address;
    double _ambientTemp;
    string _batteryLevel;
    string _batteryPlug;
    string _batteryState;
    float _batteryTemperature;
    float _cpuTemp;
    float _currentDraw;
    string _dhcpAddress;
    string _firmwareVersion;
    int _health;
    double _humidity;
    bool _isDiskSpaceLow;
    bool _isOnline;
    bool _isStorageFailure;
    string _linkLocalAddress;
    string _lowDiskSpaceWarning;
    string _MAC;
    int _networkLinkSpeed;
    string _ntpServers;
    int _powerSource;
    string _productId;
    string _rcsVersion;
    string _romVersion;
    string _serialNumber;
    string _staticAddress;
    string _storageKey;
    double _diskSpaceRemainingGB;
    DateTime _systemDateTime;
    string _timeZone;
    string _unitID;
    string _version;
    string _videoMode;
    float _voltage;
    float _wattage;

    public SensorMonitor(ICommunicator communicator, ISettingsService settingsService, IDialogService dialogService, IHelpService helpService)
    {
        _communicator = communicator;

        _communicator.IsConnectedChanged += Communicator_IsConnectedChanged;

        // These defaults go through the setters, so their conversions apply: BatteryLevel becomes
        // "---%" because its setter appends a percent sign.
        DiskSpaceRemainingGB = 0;
        CPUTemp = 0;
        Health = 0;
        PowerSource = 0;
        BatteryState = "---";
        BatteryPlug = "---";
        BatteryLevel = "---";
        BatteryTemperature = 0;
        Voltage = 0;
        CurrentDraw = 0;

        // This reads the version of the entry executable, not of this class's assembly.
        FileVersionInfo RCSAssembly = FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetEntryAssembly().Location);

        // The regex keeps the first run of digits, any character, digits, any character, then four
        // digits. For example, "2.5.1234.7" gives "2.5.1234".
        var matchProductVersion = Regex.Match(RCSAssembly.ProductVersion, @"(\d+.\d+.\d{4})");

        // When nothing matches, the whole product version string is shown.
        RCSVersion = matchProductVersion.Success ? matchProductVersion.Groups[1].Value : RCSAssembly.ProductVersion;

        _communicator.DataReceived += Communicator_DataReceived;
        NetworkChange.NetworkAvailabilityChanged += NetworkChange_NetworkAvailabilityChanged;

        // The check is not awaited, so the constructor returns and IsOnline is only set about five
        // seconds later.
        Task.Run(PingServerAsync);
    }

    public string Address { get => _address; set => Set(ref _address, value); }
    public double AmbientTemp { get => _ambientTemp; set => Set(ref _ambientTemp, value); }
    /// <summary>
    /// The suffix is added before comparison, so "50" is stored as "50%", and assigning "50%" would
    /// give "50%%".
    /// </summary>
    public string BatteryLevel { get => _batteryLevel; set => Set(ref _batteryLevel, value + "%"); }
    public string BatteryPlug { get => _batteryPlug; set => Set(ref _batteryPlug, value); }
    public string BatteryState { get => _batteryState; set => Set(ref _batteryState, value); }
    public float BatteryTemperature { get => _batteryTemperature; set => Set(ref _batteryTemperature, value); }
    /// <summary>
    /// The value is rounded to an integer and then divided by ten: 457.6 becomes 458 and then 45.8.
    /// </summary>
    public float CPUTemp { get => _cpuTemp; set => Set(ref _cpuTemp, (Convert.ToInt32(value)) / 10f); }
    /// <summary>
    /// The value is stored divided by 100, and Wattage uses value/100000 × Voltage. A raw 1500 at
    /// 12 V gives CurrentDraw 15 and Wattage 0.18.
    /// </summary>
    public float CurrentDraw { get => _currentDraw; set { Set(ref _currentDraw, value / 100); Wattage = (value / 100000f * Voltage); } }
    public string DHCPAddress { get => _dhcpAddress; set => Set(ref _dhcpAddress, value); }
    public double DiskSpaceRemainingGB { get => _diskSpaceRemainingGB; set => Set(ref _diskSpaceRemainingGB, value); }
    public string FirmwareVersion { get => _firmwareVersion; set => Set(ref _firmwareVersion, value); }
    public bool HasNetworkAccess
    {
        get
        {
            // Each read starts a new reachability check and blocks the calling thread on its
            // result.
            return Ethernet.IsPresentAsync(System.Net.IPAddress.Parse("8.8.8.8"), 100).Result; //Google DNS Public Server
        }
    }
    public int Health { get => _health; set => Set(ref _health, value); }
    public double Humidity { get => _humidity; set => Set(ref _humidity, value); }
    /// <summary>
    /// The warning text is rewritten on every assignment, whether or not the flag changed.
    /// </summary>
    public bool IsDiskSpaceLow { get => _isDiskSpaceLow; set { Set(ref _isDiskSpaceLow, value); LowDiskSpaceWarning = value ? "DISK SPACE LOW!" : String.Empty; } }
    public bool IsOnline { get => _isOnline; set => Set(ref _isOnline, value); }
    public bool IsStorageFailure { get => _isStorageFailure; set => Set(ref _isStorageFailure, value); }
    public string LinkLocalAddress { get => _linkLocalAddress; set => Set(ref _linkLocalAddress, value); }
    public string LowDiskSpaceWarning { get => _lowDiskSpaceWarning; set => Set(ref _lowDiskSpaceWarning, value); }
    public string MAC { get => _MAC; set => Set(ref _MAC, value.ToUpper()); }
    public int NetworkLinkSpeed { get => _networkLinkSpeed; set => Set(ref _networkLinkSpeed, value); }

    public string NtpServer { get => _ntpServers; set => Set(ref _ntpServers, value); }
    public int PowerSource { get => _powerSource; set => Set(ref _powerSource, value); }
    public string ProductID { get => _productId; set => Set(ref _productId, value); }
    public string RCSVersion { get => _rcsVersion; set => Set(ref _rcsVersion, value); }
    public string RomVersion { get => _romVersion; set => Set(ref _romVersion, value); }
    public string SerialNumber { get => _serialNumber; set => Set(ref _serialNumber, value); }
    public string StaticAddress { get => _staticAddress; set => Set(ref _staticAddress, value); }
    /// <summary>
    /// This bypasses Set, so no change notification is raised, and every assignment logs the key
    /// tagged with the current UnitID.
    /// </summary>
    public string StorageKey { get => _storageKey; set { _storageKey = value; SoldeNiaLogger.Instance.Write("Storage Key" + _storageKey, UnitID + ": ", "StorageKeys"); } }

    [Converter(typeof(StringToDateTime))]
    public DateTime SystemDateTime { get => _systemDateTime; set => Set(ref _systemDateTime, value); }
    public string TimeZone { get => _timeZone; set => Set(ref _timeZone, value); }
    public string UnitID { get => _unitID; set => Set(ref _unitID, value); }
    public string Version { get => _version; set => Set(ref _version, value); }
    public string VideoMode { get => _videoMode; set => Set(ref _videoMode, value); }
    /// <summary>
    /// CurrentDraw is already divided by 100, so CurrentDraw/1000 equals raw/100000 and matches the
    /// current setter. For example, 15 and 12 V also give 0.18.
    /// </summary>
    public float Voltage { get => _voltage; set { Set(ref _voltage, value); Wattage = (CurrentDraw / 1000 * value); } }
    public float Wattage { get => _wattage; set => Set(ref _wattage, value); }

    async Task PingServerAsync()
    {
        await Task.Delay(TimeSpan.FromSeconds(5));

        // This is a single check after a five-second delay and is never repeated here.
        IsOnline = Ethernet.IsOnline(3);
    }

    async Task GetSSD()
    {
        await Task.Delay(5000);

        // The two queries run in sequence, so the storage key request starts only after the unit
        // ID reply.
        var key = await _communicator.SendSync(new CommunicationData(nameof(UnitID), 2000, "?" + nameof(UnitID)));

        var app = await _communicator.SendSync(new CommunicationData(nameof(StorageKey), 10000, "?StorageKey"));

        // An empty storage key reply logs nothing.
        if (app != string.Empty)
        {
            // A unit ID shorter than two characters is replaced by "SoldeNia" followed by 32 hex
            // digits from a new Guid.
            if (key.Length >= 2)
            {
                try
                {
                    // Logging failures are swallowed so the routine ends quietly.
                    SoldeNiaLogger.Instance.Write("Storage Key" + app, key + ": ", "StorageKeys");
                }
                catch { }
            }
            else
            {
                try
                {
                    //Create a random unit ID if fails, 
                    SoldeNiaLogger.Instance.Write("Storage Key" + app, string.Format("SoldeNia{0:N}", Guid.NewGuid()), "StorageKeys");
                }
                catch { }
            }
        }
    }
}
