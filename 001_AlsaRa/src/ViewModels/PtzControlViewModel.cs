/*
 * Exposes pan, tilt and zoom controls as bindable properties and commands for one communicator.
 * The constructor keeps only the communicator, which Communicator also publishes. Every command is
 * built on first read from an action method of this partial class and reused afterwards, while
 * Force, StepMotion and ZoomMode are plain properties that raise change notification.
 */
using System;
using System.Windows;
using SymeBex.Communicators.Interfaces;
using SymeBex.Settings;
using SymeBex.Settings.Interfaces;
using SymeBex.Extras.Messaging.Interfaces;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;

public sealed partial class PtzControlViewModel : ObservableObject
{
    /// <summary>
    /// Backs Force; Point compares by X and Y, so assigning the same coordinates raises no
    /// notification.
    /// </summary>
    private Point _force;
    private RelayCommand _moveCmd;
    private RelayCommand _panLeftCmd;
    private RelayCommand _panRightCmd;
    private RelayCommand _setScrollRatesCmd;
    private bool _stepMotion;
    private RelayCommand _stepMotionCmd;
    private RelayCommand _stopPTZCmd;
    private RelayCommand _tiltDownCmd;
    private RelayCommand _tiltUpCmd;
    private RelayCommand _zinCmd;
    private RelayCommand _zinStepCmd;
    private bool _zoomMode;
    private RelayCommand _zoomStopCmd;
    private RelayCommand _zoutCmd;
    private RelayCommand _zoutStepCmd;
    private readonly ICommunicator _communicator;

    public PtzControlViewModel(ICommunicator communicator, ISettingsService settingsService, IDialogService dialogService, IHelpService helpService)
    {
        this._communicator = communicator;
    }
    public ICommunicator Communicator => this._communicator;
    public Point Force
    {
        get { return this._force; }
        set { this.Set(nameof(Force), ref this._force, value); }
    }
    /// <summary>
    /// The ?? pattern creates the command once on first access and later reads return the cached
    /// instance, so bindings and code share one command; with no can-execute delegate each command
    /// stays enabled.
    /// </summary>
    public RelayCommand MoveCmd => this._moveCmd ?? (this._moveCmd = new RelayCommand(this.Move));
    public RelayCommand PanLeftCmd => this._panLeftCmd ?? (this._panLeftCmd = new RelayCommand(this.PanLeft));
    public RelayCommand PanRightCmd => this._panRightCmd ?? (this._panRightCmd = new RelayCommand(this.PanRight));
    public RelayCommand SetScrollRatesCmd => this._setScrollRatesCmd ?? (this._setScrollRatesCmd = new RelayCommand(this.SetScrollRates));
    public bool StepMotion
    {
        get { return this._stepMotion; }
        set { this.Set(nameof(StepMotion), ref this._stepMotion, value); }
    }
    public RelayCommand StepMotionCmd => this._stepMotionCmd ?? (this._stepMotionCmd = new RelayCommand(this.StepMotionAction));
    public RelayCommand StopPTZCmd => this._stopPTZCmd ?? (this._stopPTZCmd = new RelayCommand(this.StopPTZ));
    public RelayCommand TiltDownCmd => this._tiltDownCmd ?? (this._tiltDownCmd = new RelayCommand(this.TiltDown));
    public RelayCommand TiltUpCmd => this._tiltUpCmd ?? (this._tiltUpCmd = new RelayCommand(this.TiltUp));
    /// <summary>
    /// The Zin and Zout commands map to ZoomIn and ZoomOut, and their Step variants to ZoomInStep
    /// and ZoomOutStep.
    /// </summary>
    public RelayCommand ZinCmd => this._zinCmd ?? (this._zinCmd = new RelayCommand(this.ZoomIn));
    public RelayCommand ZinStepCmd => this._zinStepCmd ?? (this._zinStepCmd = new RelayCommand(this.ZoomInStep));
    /// <summary>
    /// ZoomMode is the only member of this class that carries the Savable attribute.
    /// </summary>
    [Savable]
    public bool ZoomMode
    {
        get { return this._zoomMode; }
        set { this.Set(nameof(ZoomMode), ref this._zoomMode, value); }
    }
    public RelayCommand ZoomStopCmd => this._zoomStopCmd ?? (this._zoomStopCmd = new RelayCommand(this.ZoomStop));
    public RelayCommand ZoutCmd => this._zoutCmd ?? (this._zoutCmd = new RelayCommand(this.ZoomOut));
    public RelayCommand ZoutStepCmd => this._zoutStepCmd ?? (this._zoutStepCmd = new RelayCommand(this.ZoomOutStep));
}
