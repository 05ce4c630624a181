/*
 * Drives device data logging through an ICommunicator by sending fixed enable and disable text
 * commands and a frequency assignment line. The start and stop commands are created on first
 * access, and their can-execute checks depend on IsLogging. Changing IsLogging re-queries both
 * commands, so bound controls refresh their enabled state.
 */
using System;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using SymeBex.Communicators.DataTypes;
using SymeBex.Communicators.Interfaces;
using MvvmCommand = GalaSoft.MvvmLight.CommandWpf.RelayCommand;

public sealed partial class LoggingViewModel2 : ObservableObject
{
    readonly ICommunicator _communicator;

    bool _isLogging;
    int _loggingFrequency;

    public LoggingViewModel2 (ICommunicator communicator)
    {
        // A null communicator fails here instead of on the first send.
        _communicator = communicator ?? throw new ArgumentNullException(nameof(communicator));
    }

    public bool IsLogging { get => _isLogging; private set { if (Set(ref _isLogging, value)) { StartLoggingCmd?.RaiseCanExecuteChanged(); StopLoggingCmd?.RaiseCanExecuteChanged(); } } }
    public int LoggingFrequency { get =>_loggingFrequency; set { Set(ref _loggingFrequency, value);  } }

    MvvmCommand _startLoggingCmd;
    public MvvmCommand StartLoggingCmd { get => _startLoggingCmd ?? (_startLoggingCmd = new MvvmCommand(StartLogging, CanStartLogging)); }

    MvvmCommand _stopLoggingCmd;
    public MvvmCommand StopLoggingCmd { get => _stopLoggingCmd ?? (_stopLoggingCmd = new MvvmCommand(StopLogging, CanStopLogging)); }

    /// <summary>
    /// These are async void because the relay command takes a plain action, so exceptions from the
    /// awaited task are not returned to any caller.
    /// </summary>
    async void StartLogging()
    {
        await EnableLoggingAsync();
    }

    async void StopLogging()
    {
        await DisableLoggingAsync();
    }

    async Task SendFrequencyAsync(int frequency)
    {
        // For frequency 5 this sends "LoggingFrequency = 5". The key comes from nameof, so
        // renaming the property changes the text sent to the device.
        await _communicator.SendAsync(string.Format("{0} = {1}", nameof(LoggingFrequency), frequency));
    }

    async Task SendStopCommandAsync()
    {
        await _communicator.SendAsync("DataLogDisable");
    }

    async Task SendStartCommandAsync()
    {
        await _communicator.SendAsync("DataLogEnable");
    }
}
