/*
 * View-model for the camera's clock settings. It holds the clock mode, NTP server, drift
 * threshold, time zone and date values, and its commands send text messages through the
 * communicator to apply them. The constructor loads the time zone list, subscribes to the
 * communicator's Notify event, and hooks the Windows TimeChanged event. After a change of this
 * PC's clock, the local time is pushed to the camera if a connected address exists. Several
 * commands use GetLocalAddressToCamera to give the camera an address for this PC.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Microsoft.Win32;
using SymeBex.Attributes;
using SymeBex.Communicators.DataTypes;
using SymeBex.Communicators.Interfaces;
using SymeBex.Converters;
using SymeBex.Enums;
using SymeBex.Extras;
using SymeBex.Extras.Messaging.Interfaces;
using SymeBex.Messaging;
using SymeBex.Messaging.Interfaces;
using SymeBex.Messaging.Models;
using SymeBex.Settings;
using SymeBex.Settings.Interfaces;
using static SymeBex.TecLabMessages.MessageFormatter;

#pragma warning disable 1591
public sealed partial class SystemClockViewModel : GalaSoft.MvvmLight.ObservableObject
{
    RayfinClockMode _ClockMode;

    [Converter(typeof(StringToRayfinClockMode))]
    public RayfinClockMode ClockMode
    {
        get { return _ClockMode; }
        set { Set(nameof(ClockMode), ref _ClockMode, value); }
    }

    RayfinClockMode _ClockModeToSet;

    public RayfinClockMode ClockModeToSet
    {
        get { return _ClockModeToSet; }
        set { Set(nameof(ClockModeToSet), ref _ClockModeToSet, value); }
    }

    RelayCommand _EnableNTPCmd;
    public RelayCommand EnableNTPCmd => _EnableNTPCmd ?? (_EnableNTPCmd = new RelayCommand(async () =>
    {
        // The local copy shadows the property, so the whole command uses one value even if the
        // property changes during the await.
        var ClockModeToSet = this.ClockModeToSet;
        if (ClockModeToSet == RayfinClockMode.None)
            return;
        // SDI is sent as the literal "SDI"; every other mode is converted by GetRayfinString.
        var modeString = ClockModeToSet == RayfinClockMode.SDI ? "SDI" : GetRayfinString(() => ClockModeToSet);
        // An empty server or "IM1000PC" is replaced by this PC's address as seen toward the
        // camera; any other value is sent as entered.
        var ntpServer = string.IsNullOrEmpty(NtpServer) || NtpServer == "IM1000PC" ? GetLocalAddressToCamera() : NtpServer ?? GetLocalAddressToCamera();
        // Sends "SystemClockUseNTP <mode> <server> 60". An empty mode string sends nothing and
        // adds a message instead.
        if (!string.IsNullOrEmpty(modeString))
            await communicator.SendAsync($@"SystemClockUseNTP " + modeString + @" " + ntpServer + @" 60");
        else
            AddMessage($"Invalid {nameof(RayfinClockMode)}: {ClockModeToSet}");
    }));

    string _NtpServer = "0.pool.ntp.org";

    public string NtpServer
    {
        get { return _NtpServer; }
        set { Set(nameof(NtpServer), ref _NtpServer, value); }
    }

    float _NtpClockDrift = 0f;

    public float NtpClockDrift
    {
        get { return _NtpClockDrift; }
        set { Set(nameof(NtpClockDrift), ref _NtpClockDrift, value); }
    }

    int _NtpClockDriftThreshold = 0;

    public int NtpClockDriftThreshold
    {
        get { return _NtpClockDriftThreshold; }
        set { Set(nameof(NtpClockDriftThreshold), ref _NtpClockDriftThreshold, value); }
    }

    RelayCommand _DriftThresholdChangedCmd;

    public RelayCommand DriftThresholdChangedCmd => _DriftThresholdChangedCmd ?? (_DriftThresholdChangedCmd = new RelayCommand(async () =>
    {
        int value = NtpClockDriftThreshold;
        // Out-of-range values are clamped and written back before sending, so 14 becomes 10 and -3
        // becomes 0. The user is told once, and the clamped value is still sent.
        if (value > 10 || value < 0)
        {
            value = Math.Clamp(value, 0, 10);
            NtpClockDriftThreshold = value;
            AddMessage("Ntp Clock Drift will be rounded to second and must be an int between 0 and 10");
        }
        await communicator.SendAsync($"SystemClockNTPTime{Cmd(value)}");
    }));

    RelayCommand _SetTimeCmd;
    public RelayCommand SetTimeCmd => _SetTimeCmd ?? (_SetTimeCmd = new RelayCommand(async () =>
    {
        // Nothing is sent for None or for a mode whose ToCmd text is empty.
        if (string.IsNullOrEmpty(ClockModeToSet.ToCmd()) || ClockModeToSet == RayfinClockMode.None)
            return;
        // SDI sends only the mode; other modes append this PC's address, as in "SystemClockMode
        // <cmd> <address>".
        await communicator.SendAsync($"SystemClockMode {ClockModeToSet.ToCmd()}" + (ClockModeToSet == RayfinClockMode.SDI ? "" : $" {GetLocalAddressToCamera()}"));
    }));

    string _TimeZone;

    public string TimeZone
    {
        get { return _TimeZone; }
        set { Set(nameof(TimeZone), ref _TimeZone, value); }
    }

    DateTime _SystemDateTime;

    [Converter(typeof(StringToDateTime))]
    public DateTime SystemDateTime
    {
        get { return _SystemDateTime; }
        set { Set(nameof(SystemDateTime), ref _SystemDateTime, value); }
    }

    readonly ObservableDictionary<string, string> _TimeZones  =new ObservableDictionary<string, string>();

    public ObservableDictionary<string, string> TimeZones => _TimeZones;

    KeyValuePair<string, string> _TimeZoneToSet;

    public KeyValuePair<string, string> TimeZoneToSet
    {
        get { return _TimeZoneToSet; }
        set { Set(nameof(TimeZoneToSet), ref _TimeZoneToSet, value); }
    }

    RelayCommand _SetTimeZoneCmd;
    public RelayCommand SetTimeZoneCmd => _SetTimeZoneCmd ?? (_SetTimeZoneCmd = new RelayCommand(async () =>
    {
        // A default KeyValuePair has a null Key, which means no time zone is selected. The Value,
        // not the Key, is what is sent.
        if (TimeZoneToSet.Key == null)
            return;
        await communicator.SendAsync($"SystemTimezone {TimeZoneToSet.Value}");
    }));

    readonly ICommunicator communicator;
    readonly IDialogService dialogService;

    public SystemClockViewModel(ICommunicator communicator,ISettingsService settings, IDialogService dialog, IHelpService help)
    {
        this.communicator = communicator;
        this.dialogService = dialog;
        // The time zone list is loaded before the event handlers are attached.
        updateFromTimeZonesJson();

        communicator.Notify += (sender, e) =>
        {
            switch (e.RuleName)
            {
                case "SystemClockMode":
                    break;
                case "SystemClockNTPTime":
                    break;
                case "SystemTimezone":
                    break;
                case "SystemClock":
                    break;
            }
        };
        SystemEvents.TimeChanged += (_, __) =>
        {
            // Runs on the thread pool so the system event callback does not wait for the send.
            Task.Run(async () =>
            {
                await syncTimes();
            });
        };
    }

    async Task syncTimes()
    {
        var address = GetConnectedAddress();
        // Without a connected address nothing is sent.
        if (address == null)
            return;
        // Sends local time, not UTC, with millisecond precision in the form yyyy-MM-dd
        // HH:mm:ss.fff.
        await communicator.SendAsync(string.Format(@"SystemClock {0:yyyy-MM-dd HH:mm:ss.fff}", DateTime.Now));
    }
}
