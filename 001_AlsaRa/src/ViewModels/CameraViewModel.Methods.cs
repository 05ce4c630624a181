/*
 * Camera control logic: it parses replies of the form name and value, keeps them in State, and
 * sends Set commands for exposure, ISO, shutter, zoom, recording and bursts. The Can methods gate
 * the step commands on IsSending, the exposure mode and the values the camera offered.
 * UpdateCommandStates re-evaluates them when the sending state, the ISO list or the camera
 * generation changes. Shutter speeds come from a fixed denominator list filtered by MinShutter and
 * MaxShutter, and each is sent as 1000000000 divided by its denominator.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using SoldeNia.Core.Models;
using SymeBex.Communicators.DataTypes;

public sealed partial class CameraViewModel
{
    /// <summary>
    /// The denominators are in ascending order; UpdateShutterSpeeds keeps those whose 1000000000/d
    /// falls between MinShutter and MaxShutter.
    /// </summary>
    private static readonly int[] shutterDenominators = { 1, 2, 4, 8, 15, 30, 60, 125, 250, 500, 1000, 2000, 4000, 8000, 16000 };

    public event EventHandler<string>? RayfinFrameInfoReceived;

    private void Communicator_DataReceived(object sender, string e)
    {
        // Splits a line such as "ISO 400" or "ISO=400" into a word name and the rest. Lines
        // without that shape, and null lines, are ignored.
        Match match = Regex.Match(e?.Trim() ?? string.Empty, @"^(\w+)[\s=:]+(.*)$");
        if (!match.Success)
        {
            return;
        }

        string name = match.Groups[1].Value;
        string value = match.Groups[2].Value.Trim();
        if (name == nameof(LastPictureSaved))
        {
            // This event is raised on the receiving thread, before the dispatcher hop.
            RayfinFrameInfoReceived?.Invoke(this, value);
        }
        dispatcher.Invoke(() =>
        {
            // An ISO reply "100,200,abc,400" yields 100, 200 and 400; entries that do not parse
            // are skipped. The command states are then refreshed.
            if (name == nameof(ISOValues))
            {
                ISOValues.Clear();
                foreach (string iso in value.Split(','))
                {
                    if (int.TryParse(iso, out int number))
                    {
                        ISOValues.Add(number);
                    }
                }
                UpdateCommandStates(this, IsSending);
            }
            // Every matched reply, the ISO list included, is also stored in State under its name.
            State[name] = value;
        });
    }

    private void Communicator_IsConnectedChanged(object sender, bool e)
    {
        ResetCamera(e);
    }

    private void UpdateCommandStates(object sender, bool e)
    {
        IsSending = e;
        ExposureDownCmd.RaiseCanExecuteChanged();
        ExposureUpCmd.RaiseCanExecuteChanged();
        ISODownCmd.RaiseCanExecuteChanged();
        ISOUpCmd.RaiseCanExecuteChanged();
        ShutterDownCmd.RaiseCanExecuteChanged();
        ShutterUpCmd.RaiseCanExecuteChanged();
        UpdateIsoCmd.RaiseCanExecuteChanged();
    }

    private void CameraInfo_CameraGenerationChanged(object sender, string e)
    {
        UpdateCommandStates(sender, IsSending);
    }

    private void SetSDState()
    {
        // Zero or negative remaining space disables SD.
        SDIsEnabled = DiskSpaceRemainingGB > 0;
    }

    private void ExposureDown() => SetExposureValue(ExposureValue - 1);

    /// <summary>
    /// Exposure steps need IsAutoExposure to be exactly true, while ISO and shutter steps need it
    /// exactly false, so a null mode disables both.
    /// </summary>
    private bool CanExposureDown() => !IsSending && IsAutoExposure == true && ExposureValue > MinExposureValue;

    private void ExposureUp() => SetExposureValue(ExposureValue + 1);

    private bool CanExposureUp() => !IsSending && IsAutoExposure == true && ExposureValue < MaxExposureValue;

    private async void GetData()
    {
        // Temperatures and disk space are always requested; sensor readings only for sensors the
        // camera reports.
        await communicator.SendAsync(nameof(AmbientTemp));
        await communicator.SendAsync(nameof(CPUTemp));
        await communicator.SendAsync(nameof(DiskSpaceRemainingGB));
        if (HasDepthSensor)
        {
            await communicator.SendAsync(nameof(Depth));
        }
        if (HasAltitudeSensor)
        {
            await communicator.SendAsync(nameof(Altitude));
        }
        if (HasTilt)
        {
            await communicator.SendAsync(nameof(Tilt));
        }
        if (HasRoll)
        {
            await communicator.SendAsync(nameof(Roll));
        }
    }

    /// <summary>
    /// Picks the nearest lower offered ISO: with 100, 200 and 400 offered and ISO at 400, it sends
    /// 200. Max throws on an empty set, so this relies on CanIsoDown.
    /// </summary>
    private void IsoDown() => SetIso(ISOValues.Where(iso => iso < ISO).Max());

    private bool CanIsoDown() => !IsSending && IsAutoExposure == false && ISOValues.Any(iso => iso < ISO);

    private void IsoUp() => SetIso(ISOValues.Where(iso => iso > ISO).Min());

    private bool CanIsoUp() => !IsSending && IsAutoExposure == false && ISOValues.Any(iso => iso > ISO);

    private async void ToggleRecording(string name)
    {
        bool? wasRecording = IsRecording;
        IsRecording = null;
        // The state before the request chooses the command: only true sends StopRecording.
        // IsRecording stays null until something sets it again.
        await communicator.SendAsync(wasRecording == true ? "StopRecording" : "StartRecording");
    }

    private async void Send(string command)
    {
        if (!string.IsNullOrEmpty(command))
        {
            await communicator.SendAsync(command);
        }
    }

    private void SetAutoExposure(bool isAutoExposure) => Send("Set" + nameof(IsAutoExposure) + " " + (isAutoExposure ? 1 : 0));

    private void SetExposureValue(int exposureValue) => Send("Set" + nameof(ExposureValue) + " " + exposureValue);

    /// <summary>
    /// With speeds 1/60, 1/125 and 1/250 and the current speed at 1/125, ShutterDown picks 60 and
    /// ShutterUp picks 250.
    /// </summary>
    private void ShutterDown() => SetShutterSpeed(ShutterSpeeds.Where(speed => speed.Denominator < ShutterSpeed.Denominator).Max(speed => speed.Denominator));

    private bool CanShutterDown() => !IsSending && IsAutoExposure == false && ShutterSpeed != null && ShutterSpeeds.Any(speed => speed.Denominator < ShutterSpeed.Denominator);

    private void ShutterUp() => SetShutterSpeed(ShutterSpeeds.Where(speed => speed.Denominator > ShutterSpeed.Denominator).Min(speed => speed.Denominator));

    private bool CanShutterUp() => !IsSending && IsAutoExposure == false && ShutterSpeed != null && ShutterSpeeds.Any(speed => speed.Denominator > ShutterSpeed.Denominator);

    private void ToggleBurstStill() => Send(IsBursting == true ? Commands.ImageCapture.StopBurst : Commands.ImageCapture.StartBurst);

    private void UpdateIso() => SetIso(ISO);

    private bool CanUpdateIso() => !IsSending && IsAutoExposure == false;

    private void Zoom() => Send("Set" + nameof(ZoomLevel) + " " + ZoomLevel.ToString(CultureInfo.InvariantCulture));

    private void UpdateShutterSpeeds()
    {
        ShutterSpeeds.Clear();
        // With MinShutter 1000000 and MaxShutter 100000000, denominators 15 to 1000 pass:
        // 1000000000/15 is 66666666 and 1000000000/1000 is 1000000.
        foreach (int denominator in shutterDenominators.Where(d => 1000000000L / d >= MinShutter && 1000000000L / d <= MaxShutter))
        {
            ShutterSpeeds.Add(new Fraction(1, denominator));
        }
        ShutterDownCmd.RaiseCanExecuteChanged();
        ShutterUpCmd.RaiseCanExecuteChanged();
    }

    private async Task RefreshState()
    {
        await RequestState();
        await SendSettings();
        await communicator.SendAsync(nameof(ISOValues));
    }

    private async Task RequestCameraInfo()
    {
        // The four requests go one after another, each awaited before the next, and the firmware
        // check runs only after all of them.
        foreach (string name in new[] { nameof(AppVersion), nameof(RomVersion), nameof(LensType), nameof(cameraInfo.CameraGeneration) })
        {
            _ = await communicator.SendSync(new CommunicationData(name, 2000, name));
        }
        await CheckFirmware();
    }

    private void ShowGen1FirmwareNotice(SoldeNiaVersion? appVersion, SoldeNiaVersion? romVersion, SoldeNiaVersion? latestAppVersion, SoldeNiaVersion? latestRomVersion)
    {
        // The notice appears when either the latest app or the latest ROM version compares greater
        // than the installed one.
        if (latestAppVersion > appVersion || latestRomVersion > romVersion)
        {
            _ = dialogService.ShowDialog(string.Format("A newer firmware is available for this camera: app {0}, ROM {1}. Please contact SubC to update it.", latestAppVersion, latestRomVersion), StringTable.Get(-126126392), System.Windows.MessageBoxButton.OK);
        }
    }

    private void SetIso(int iso) => Send("Set" + nameof(ISO) + " " + iso);

    /// <summary>
    /// Integer division: 1/125 sends 8000000.
    /// </summary>
    private void SetShutterSpeed(int denominator) => Send("Set" + nameof(ShutterSpeed) + " " + 1000000000L / denominator);
}
