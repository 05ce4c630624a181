using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using Newtonsoft.Json.Linq;
using GalaSoft.MvvmLight.CommandWpf;
using SymeBex.Communicators.DataTypes;
using SymeBex.Communicators.Interfaces;
using SymeBex.Extras.Messaging.Interfaces;
using SymeBex.Interfaces;
using SymeBex.Messaging.Interfaces;
using SymeBex.Messaging.Models;
using SymeBex.Settings.Interfaces;
using SymeBex.Settings;

/// <summary>
/// A class representing a control available for manipulting a Pan Tilt mechanism.
/// </summary>
[SuppressMessage("StyleCop.CSharp.NamingRules", "SA1313:Parameter names should begin with lower-case letter", Justification = "Sample is copied from other project")]
public sealed partial class PanTiltViewModel : ObservableObject, INotifier
{
    /// <summary>
    /// Static, so one lock is shared by every instance, while _IsTyping belongs to each instance.
    /// </summary>
    private static readonly object typingLock = new object();

    private readonly IDialogService dialogService;

    /// <summary>
    /// True while TypeTextAsync is sending. Later calls on this instance wait in 100 ms steps until
    /// it is cleared.
    /// </summary>
    private bool _IsTyping = false;

    private PanTiltSettings _PanTilt;

    private bool _ControlLimits = false;

    /// <summary>
    /// IsPan and IsTilt only set Target when they become true. Turning one off leaves Target as it
    /// was.
    /// </summary>
    private bool _IsPan = true;
    private bool _IsTilt = false;
    /// <summary>
    /// These are the default angle limits. The setters convert them to device values through
    /// GetProportionalValue.
    /// </summary>
    private double _PanMax = 359;

    [Savable]
    public bool CanControlLimits
    {
        get
        {
            return this._ControlLimits;
        }

        set
        {
            _ = Set(ref this._ControlLimits, value);
        }
    }

    public bool IsPan
    {
        get
        {
            return this._IsPan;
        }

        set
        {
            if (Set(ref this._IsPan, value))
            {
                if (value)
                {
                    Target = "Pan";
                }
            }
        }
    }

    public bool IsTilt
    {
        get
        {
            return this._IsTilt;
        }

        set
        {
            if (Set(ref this._IsTilt, value))
            {
                if (value)
                {
                    Target = "Tilt";
                }
            }
        }
    }

    [Savable]
    public double PanMaxAngle
    {
        get
        {
            return this._PanMax;
        }
        set
        {
            if (this.Set(ref this._PanMax, value))
            {
                // Writes to _PanTilt directly, so PanTilt must already be assigned. The
                // constructor assigns it first.
                this._PanTilt.PanMaxSubAngle = this._PanTilt.GetProportionalValue(value, "Pan");
            }
        }
    }

    private int _PanMaxROT = 30;

    public int PanMaxROT
    {
        get
        {
            return this._PanMaxROT;
        }

        // Only set from PanROT, which copies PanTilt.PanMaxROT after writing the new rate.
        private set
        {
            if (Set(ref this._PanMaxROT, value))
            {
                this.PanTilt.PanMaxROT = value;
            }
        }
    }

    private double _PanMin = 1;

    [Savable]
    public double PanMinAngle
    {
        get
        {
            return this._PanMin;
        }
        set
        {
            if (this.Set(ref this._PanMin, value))
            {
                this._PanTilt.PanMinSubAngle = this._PanTilt.GetProportionalValue(value, "Pan");
            }
        }
    }

    private double _PanPosition = 180;

    public double PanPosition
    {
        get
        {
            return this._PanPosition;
        }

        private set
        {
            _ = Set(ref this._PanPosition, value);
        }
    }

    private int _PanROT = 30;

    public int PanROT
    {
        get
        {
            // Reads back from PanTilt, not from _PanROT, so the shown value is whatever PanTilt
            // holds.
            return this.PanTilt.PanROT;
        }

        set
        {
            if (Set(ref this._PanROT, value))
            {
                // PanTilt.PanROT is written before PanMaxROT is read back from PanTilt.
                this.PanTilt.PanROT = value;
                this.PanMaxROT = PanTilt.PanMaxROT;
            }
        }
    }

    public PanTiltSettings PanTilt
    {
        get
        {
            return this._PanTilt;
        }

        private set
        {
            _ = Set(ref this._PanTilt, value);
        }
    }

    private bool _Connected = false;

    public bool PTConnected
    {
        get
        {
            return this._Connected;
        }

        set
        {
            _ = Set(ref this._Connected, value);
        }
    }

    private int _StopInterval = 500;

    public int StopInterval
    {
        get
        {
            return this._StopInterval;
        }

        set
        {
            if (Set(ref this._StopInterval, value))
            {
                // Forwarded to PanTilt only when it changes. The default of 500 is not pushed at
                // construction.
                this.PanTilt.StopInterval = value;
            }
        }
    }

    /// <summary>
    /// Holds "Pan" or "Tilt". Goto lowercases it into the command and passes it to
    /// GetProportionalValue.
    /// </summary>
    private string _Target = "Pan";

    public string Target
    {
        get
        {
            return this._Target;
        }

        set
        {
            _ = Set(ref this._Target, value);
        }
    }

    private double _TiltMax = 359;

    [Savable]
    public double TiltMaxAngle
    {
        get
        {
            return this._TiltMax;
        }
        set
        {
            if (this.Set(ref this._TiltMax, value))
            {
                this._PanTilt.TiltMaxSubAngle = this._PanTilt.GetProportionalValue(value, "Tilt");
            }
        }
    }

    private int _TiltMaxROT = 30;

    public int TiltMaxROT
    {
        get
        {
            return this._TiltMaxROT;
        }

        private set
        {
            if (Set(ref this._TiltMaxROT, value))
            {
                this.PanTilt.TiltMaxROT = value;
            }
        }
    }

    private double _TiltMin = 1;

    [Savable]
    public double TiltMinAngle
    {
        get
        {
            return this._TiltMin;
        }
        set
        {
            if (this.Set(ref this._TiltMin, value))
            {
                this._PanTilt.TiltMinSubAngle = this._PanTilt.GetProportionalValue(value, "Tilt");
            }
        }
    }

    private double _TiltPosition = 180;

    public double TiltPosition
    {
        get
        {
            return this._TiltPosition;
        }

        set
        {
            _ = Set(ref this._TiltPosition, value);
        }
    }

    public int tiltRot = 30;

    public int TiltROT
    {
        get
        {
            return this.PanTilt.TiltROT;
        }

        set
        {
            if (Set(ref this.tiltRot, value))
            {
                this.PanTilt.TiltROT = value;
                // The same order as PanROT: write the tilt rate first, then read TiltMaxROT back.
                this.TiltMaxROT = PanTilt.TiltMaxROT;
            }
        }
    }

    /// <summary>
    /// Guards most commands. PanLeftAsync and PanRightAsync turn it off for 500 ms.
    /// </summary>
    private bool _CanClick = true;

    public bool CanClick
    {
        get
        {
            return this._CanClick;
        }

        set
        {
            _ = Set(ref this._CanClick, value);
        }
    }

    private RelayCommand? _ConnectCmd;

    /// <summary>
    /// Gets the command executed when the object's <see cref="Connect"/> method is invoked.
    /// </summary>
    /// <value>
    /// The command executed when the object's <see cref="Connect"/> method is invoked.
    /// </value>
    public RelayCommand ConnectCmd
    {
        get
        {
            return this._ConnectCmd ??= new RelayCommand(
                        execute: this.Connect,
                        canExecute: () => this.CanClick);
        }
    }

    private RelayCommand<int>? _GotoCmd;

    /// <summary>
    /// Gets the command executed when the object's <see cref="Goto(int)"/> method is invoked.
    /// </summary>
    /// <value>
    /// The command executed when the object's <see cref="Goto(int)"/> method is invoked.
    /// </value>
    public RelayCommand<int> GotoCmd
    {
        get
        {
            return this._GotoCmd ??= new RelayCommand<int>(
                        execute: this.Goto,
                        canExecute: _ => this.CanClick);
        }
    }

    private RelayCommand? _PanLeftCmd;

    /// <summary>
    /// Gets the command executed when the object's <see cref="MoveLeft()"/> method is invoked.
    /// </summary>
    /// <value>
    /// The command executed when the object's <see cref="MoveLeft()"/> method is invoked.
    /// </value>
    public RelayCommand PanLeftCmd
    {
        get
        {
            return this._PanLeftCmd ??= new RelayCommand(
                        execute: this.MoveLeft,
                        canExecute: () => this.CanClick);
        }
    }

    private RelayCommand? _PanRightCmd;

    /// <summary>
    /// Gets the command executed when the object's <see cref="MoveRight"/> method is invoked.
    /// </summary>
    /// <value>
    /// The command executed when the object's <see cref="MoveRight"/> method is invoked.
    /// </value>
    public RelayCommand PanRightCmd
    {
        get
        {
            return this._PanRightCmd ??= new RelayCommand(
                        execute: this.MoveRight,
                        canExecute: () => this.CanClick);
        }
    }

    private RelayCommand? _ResetCmd;

    /// <summary>
    /// Gets the command executed when the object's <see cref="Reset()"/> method is invoked.
    /// </summary>
    /// <value>
    /// The command executed when the object's <see cref="Reset()"/> method is invoked.
    /// </value>
    public RelayCommand ResetCmd
    {
        get
        {
            // No canExecute is given, so Reset stays available while CanClick is false.
            return this._ResetCmd ??= new RelayCommand(
                        execute: this.Reset);
        }
    }

    private RelayCommand? _StopCmd;

    /// <summary>
    /// Gets the command executed when the object's <see cref="Stop()"/> method is invoked.
    /// </summary>
    /// <value>
    /// The command executed when the object's <see cref="Stop()"/> method is invoked.
    /// </value>
    public RelayCommand StopCmd
    {
        get
        {
            return this._StopCmd ??= new RelayCommand(
                        execute: this.Stop,
                        canExecute: () => this.CanClick);
        }
    }

    private RelayCommand? _StopPanCmd;

    /// <summary>
    /// Gets the command executed when the object's <see cref="StopPan()"/> method is invoked.
    /// </summary>
    /// <value>
    /// The command executed when the object's <see cref="StopPan()"/> method is invoked.
    /// </value>
    public RelayCommand StopPanCmd
    {
        get
        {
            return this._StopPanCmd ??= new RelayCommand(
                        execute: this.StopPan,
                        canExecute: () => this.CanClick);
        }
    }

    private RelayCommand? _StopTiltCmd;

    /// <summary>
    /// Gets the command executed when the object's <see cref="StopTilt()"/> method is invoked.
    /// </summary>
    /// <value>
    /// The command executed when the object's <see cref="StopTilt()"/> method is invoked.
    /// </value>
    public RelayCommand StopTiltCmd
    {
        get
        {
            return this._StopTiltCmd ??= new RelayCommand(
                        execute: this.StopTilt,
                        canExecute: () => this.CanClick);
        }
    }

    private RelayCommand? _TiltDownCmd;

    /// <summary>
    /// Gets the command executed when the object's <see cref="TiltDown()"/> method is invoked.
    /// </summary>
    /// <value>
    /// The command executed when the object's <see cref="TiltDown()"/> method is invoked.
    /// </value>
    public RelayCommand TiltDownCmd
    {
        get
        {
            return this._TiltDownCmd ??= new RelayCommand(
                        execute: this.TiltDown,
                        canExecute: () => this.CanClick);
        }
    }

    private RelayCommand? _TiltUpCmd;

    /// <summary>
    /// Gets the command executed when the object's <see cref="TiltUp()"/> method is invoked.
    /// </summary>
    /// <value>
    /// The command executed when the object's <see cref="TiltUp()"/> method is invoked.
    /// </value>
    public RelayCommand TiltUpCmd
    {
        get
        {
            return this._TiltUpCmd ??= new RelayCommand(
                        execute: this.TiltUp,
                        canExecute: () => this.CanClick);
        }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PanTiltViewModel"/> class.
    /// </summary>
    /// <param name="pantilt">The pan tilt.</param>
    /// <param name="settings">The settings.</param>
    /// <param name="location">The <see cref="PanTiltViewModel"/>'s location in the settings.</param>
    /// <param name="ds">The dialog service.</param>
    /// <param name="hs">The help service.</param>
    public PanTiltViewModel(PanTiltSettings pantilt, ISettingsService settings, string location, IDialogService ds = null, SymeBex.Extras.Messaging.Interfaces.IHelpService? hs = null, bool scanbeforeconnect = false)
    {
        // PanTilt is assigned before the handlers are attached and before any angle setter can use
        // _PanTilt.
        this.PanTilt = pantilt;
        this.dialogService = ds;
        this.PanTilt.AddPanPositionChangedHandler(this.UpdatePan);
        this.PanTilt.AddTiltPositionChangedHandler(this.UpdateTilt);
        this.PanTilt.AddPTConnectedChangedHandler(this.UpdatePTConnected);
        // Sets the current connection state once. The handler attached above reports later
        // changes.
        this.PTConnected = pantilt.PTConnected;
    }

    /// <summary>
    /// Occurs when a message is sent to the INotifier by the INotifierListener
    /// </summary>
    public event EventHandler<NotifyEventArgs>? Notify;

    /// <summary>
    /// Starts typing without waiting for it to finish, then blocks the CanClick-guarded commands
    /// for 500 ms.
    /// </summary>
    private async void PanLeftAsync()
    {
        this.TypeTextAsync("movepanleft 20");
        CanClick = false;
        await Task.Delay(500);
        CanClick = true;
    }

    private async void PanRightAsync()
    {
        this.TypeTextAsync("movepanright 20");
        CanClick = false;
        await Task.Delay(500);
        CanClick = true;
    }

    /// <summary>
    /// Sends the given text to the Pan Tilt one character at a time, waiting for each character to be acknowledged.
    /// </summary>
    /// <param name="text">The text to send.</param>
    private async void TypeTextAsync(string text)
    {
        // Returns without a notification when the communicator is not connected.
        if (!this.PanTilt.Communicator.IsConnected)
        {
            return;
        }

        // Waits in 100 ms steps while another call on this instance is typing.
        while (this._IsTyping)
        {
            await Task.Delay(100);
        }

        lock (typingLock)
        {
            this._IsTyping = true;
        }

        try
        {
            // Each character is sent on its own and must be answered with "OK:" and that
            // character. For example, 'g' expects "OK:g".
            foreach (char c in text)
            {
                string send = $"{c}";
                int attempts = 0;
                string response;
                // Retries up to five times, 100 ms apart, so a character is sent at most six
                // times.
                while ((response = await this.PanTilt.Communicator.SendSync(new CommunicationData(send, "OK:" + c))) != "OK:" + c && attempts < 5)
                {
                    Console.WriteLine("Sending...");
                    await Task.Delay(100);
                    attempts++;
                }

                // A character that never gets its reply stops the rest of the text. The alert
                // names the whole text.
                if (response != "OK:" + c)
                {
                    this.SendNotification("Could not send " + text + " to the pan tilt.", MessageTypes.Alert);
                    break;
                }

                Console.WriteLine("Got: " + response);
                // Adds a 100 ms gap after each character, so "stop" takes at least 400 ms.
                await Task.Delay(100);
            }
        }
        finally
        {
            // Cleared in finally so that a send that throws does not leave later calls waiting
            // forever.
            lock (typingLock)
            {
                this._IsTyping = false;
            }
        }

        Console.WriteLine("Done sending.");
    }
}
