/*
 * Holds logging options and lazily built commands for a logging panel, keeping the communicator
 * given at construction. The three flags only store their value and raise change notification, and
 * each command calls an action method of this partial class.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using SymeBex.Communicators.Interfaces;

public sealed partial class LoggingViewModel : ObservableObject
{
    private readonly ICommunicator _comms;
    private RelayCommand _logConstantlyCmd;
    private bool _logOnRecording;
    private bool _logOnStill;
    private RelayCommand _logRecordingCmd;
    private RelayCommand _logStillCmd;
    private bool _setLogConstantly;
    private RelayCommand _stopLoggingCmd;

    public LoggingViewModel(ICommunicator comms)
    {
        this._comms = comms;
    }

    public bool LogConstantly
    {
        get { return this._setLogConstantly; }
        set { this.Set(nameof(LogConstantly), ref this._setLogConstantly, value); }
    }
    /// <summary>
    /// Each command is created on first read and then cached, so every binding gets the same
    /// instance; a RelayCommand built without a can-execute delegate is always enabled.
    /// </summary>
    public RelayCommand LogConstantlyCmd => this._logConstantlyCmd ?? (this._logConstantlyCmd = new RelayCommand(this.LogConstantlyAction));
    public bool LogOnRecording
    {
        get { return this._logOnRecording; }
        set
        {
            // Set raises PropertyChanged only when the new value differs from the stored one.
            this.Set(nameof(LogOnRecording), ref this._logOnRecording, value);
        }
    }
    public bool LogOnStill
    {
        get { return this._logOnStill; }
        set
        {
            this.Set(nameof(LogOnStill), ref this._logOnStill, value);
        }
    }
    public RelayCommand LogRecordingCmd => this._logRecordingCmd ?? (this._logRecordingCmd = new RelayCommand(this.LogRecordingAction));
    public RelayCommand LogStillCmd => this._logStillCmd ?? (this._logStillCmd = new RelayCommand(this.LogStillAction));
    public RelayCommand StopLoggingCmd => this._stopLoggingCmd ?? (this._stopLoggingCmd = new RelayCommand(this.StopLoggingAction));
}
