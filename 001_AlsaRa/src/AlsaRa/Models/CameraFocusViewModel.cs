/*
 * View-model for camera focus: it exposes the focus state to the view and turns user actions into
 * text messages sent through the injected communicator. The AutoFocusState and IsManualFocus
 * setters both recompute IsFocused, but only when the value actually changed. Each command is
 * built on first access and then cached in its backing field. The communicator is set once in the
 * constructor and shared by all commands.
 */
using System;
using SymeBex.Communicators.Interfaces;
using static SymeBex.TecLabMessages.MessageFormatter;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;

#pragma warning disable 1591
public sealed class CameraFocusViewModel : ObservableObject
{
    static double FocusDistanceIntervals = 15.0, FocusDistanceIntervalStep = 0.1;

    string _AutoFocusState;
    public string AutoFocusState
    {
        get { return _AutoFocusState; }
        // IsFocused is true when manual focus is on or the lowercased state text contains the
        // given phrase. A null state counts as false.
        set { if (Set(nameof(AutoFocusState), ref _AutoFocusState, value)) IsFocused = IsManualFocus || (value?.ToLower().Contains("focus interne enclenché") ?? false); }
    }

    float _FocusDistance = 15f;
    public float FocusDistance
    {
        // Rounded to two decimals on both get and set, so 12.3456 is stored and read back as about
        // 12.35.
        get { return (float)Math.Round(_FocusDistance, 2); }
        set { Set(nameof(FocusDistance), ref _FocusDistance, (float)Math.Round(value, 2)); }
    }

    bool _IsFocused;
    public bool IsFocused
    {
        get { return _IsFocused; }
        set { Set(nameof(IsFocused), ref _IsFocused, value); }
    }

    bool _IsManualFocus;
    public bool IsManualFocus
    {
        get { return _IsManualFocus; }
        // When the manual flag changes, IsFocused is true if manual focus is on or the auto-focus
        // state contains "off". This match is case-sensitive, and a null state counts as false.
        set { if (Set(nameof(IsManualFocus), ref _IsManualFocus, value)) IsFocused = IsManualFocus || (AutoFocusState?.Contains("off") ?? false); }
    }

    RelayCommand<string> _AutoFocusCmd;
    public RelayCommand<string> AutoFocusCmd => _AutoFocusCmd ?? (_AutoFocusCmd = new RelayCommand<string>(async _ =>
    {
        await communicator.SendAsync($"Tracking.AutoFocus.DoAutofocus");
    }));

    RelayCommand _FocusNearCmd;
    public RelayCommand FocusNearCmd => _FocusNearCmd ?? (_FocusNearCmd = new RelayCommand(async () =>
   {
       await communicator.SendAsync($"Tracking.AutoFocus.CloseDistance");
   }));

    RelayCommand _FocusFarCmd;
    public RelayCommand FocusFarCmd => _FocusFarCmd ?? (_FocusFarCmd = new RelayCommand(async () =>
    {
        await communicator.SendAsync("Tracking.AutoFocus.InfDistance");
    }));

    readonly ICommunicator communicator = default;

    RelayCommand<bool> _ToggleFocusCmd;
    public RelayCommand<bool> ToggleFocusCmd => _ToggleFocusCmd ?? (_ToggleFocusCmd = new RelayCommand<bool>(async e =>
    {
        // The bound flag is sent as 1 or 0, formatted by Cmd and appended to the message name.
        await communicator.SendAsync($"CameraFocusSetIsAuto{Cmd(e ? 1 : 0)}");
    }));

    public CameraFocusViewModel(ICommunicator com) =>
        communicator = com;
}
