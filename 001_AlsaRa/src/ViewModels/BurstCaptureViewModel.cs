/*
 * View model for burst capture: two commands send the start and stop burst commands through the
 * injected communicator, and IsBurstCapturing is a bindable flag for the view.
 */
using SymeBex.Communicators.DataTypes;
using SymeBex.Communicators.Interfaces;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using AlsaRa;
using System;

public sealed class BurstCaptureViewModel : ObservableObject
{
    #region Private Readonly Variables
    private readonly ICommunicator _communicator;
    #endregion

    #region Private Fields
    private bool _isBurstCapturing = false;
    private RelayCommand? _startCmd;
    private RelayCommand? _stopCmd;
    #endregion

    #region Constructors
    public BurstCaptureViewModel(ICommunicator communicator, SymeBex.Settings.Interfaces.ISettingsService settingsService,
                          SymeBex.Extras.Messaging.Interfaces.IDialogService dialogService)
    {
        _communicator = communicator;
    }
    #endregion

    #region Properties
    public bool IsBurstCapturing
    {
        get => _isBurstCapturing;
        // Set raises PropertyChanged only when the value actually differs.
        set => Set(nameof(IsBurstCapturing), ref _isBurstCapturing, value);
    }
    /// <summary>
    /// Built once on first read and then reused; the async lambda returns at its first await, so
    /// the command does not wait for the send to complete.
    /// </summary>
    public RelayCommand StartBurstCmd => _startCmd ??= new RelayCommand(async () => await _communicator?.SendAsync(Commands.ImageCapture.StartBurst), false);
    public RelayCommand StopBurstCmd => _stopCmd ??= new RelayCommand(async () => await _communicator?.SendAsync(Commands.ImageCapture.StopBurst), false);
    #endregion
}
