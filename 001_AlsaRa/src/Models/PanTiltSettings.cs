/*
 * Holds the pan/tilt unit's settings and live state. The rate-of-turn values, the stop interval
 * and the connect flags are marked Savable for the SavableObject base, while angle limits are
 * pushed to the device through SendCommand over Communicator whenever they change. The constructor
 * wires Communicator's IsConnectedChanged event and the ForceTimer tick, then calls
 * LoadSettingsAsync. Setting ShouldConnect to true calls ConnectCommunicator and starts the
 * 10-second timer; setting it to false clears PTConnected and stops the timer. The pan and tilt
 * position setters raise their events with a value that ConvertPosition derives from the raw
 * position and an axis code.
 */
#region

using System;
using System.Collections.Generic;
using SymeBex.Communicators.Interfaces;
using SymeBex.Extras.Settings;
using SymeBex.Interfaces;
using SymeBex.Settings;
using SymeBex.Settings.Interfaces;
using System.Windows.Threading;

#endregion

public sealed partial class PanTiltSettings : SavableObject
{
    #region Fields

    private readonly IDispatcher dispatcher;
    private readonly List<EventHandler<string>> eList = new List<EventHandler<string>>();
    /// <summary>
    /// Fires ForceTimer_Tick every 10 seconds while running; the ShouldConnect setter starts and
    /// stops it.
    /// </summary>
    private readonly DispatcherTimer ForceTimer = new DispatcherTimer() { Interval = TimeSpan.FromSeconds(10) };
    private DateTime ignoreTimeStart = DateTime.Now;
    private object lock_time = new object();
    private bool forceConnection;
    private bool ptConnected;
    private bool shouldConnect;
    /// <summary>
    /// These are the starting angle limits for both axes (max 954, min 8). Assigning the fields
    /// directly bypasses the setters, so these defaults are not sent through SendCommand at
    /// construction.
    /// </summary>
    private int panMaxSub = 954;
    /// <summary>
    /// These are the rate-of-turn caps and defaults. With panMaxROT at 32 and the strict less-than
    /// check in PanROT, the largest rate PanROT accepts is 31.
    /// </summary>
    private int panMaxROT = 32;
    private int panMinSub = 8;
    private int panROT = 30;
    private PanTiltMode state = PanTiltMode.Stopped;
    private int stopInterval = 500;
    private int tiltMaxROT = 32;
    private int tiltMaxSub = 954;
    private int tiltMinSub = 8;
    private int tiltROT = 30;

    #endregion Fields

    #region Constructors

    /// <summary>
    /// The Communicator argument must not be null, because its IsConnectedChanged event is
    /// subscribed straight away.
    /// </summary>
    public PanTiltSettings(ICommunicator Communicator, ISettingsService settingsService, IDispatcher dispatcher, string settingsFile) : base(settingsService, dispatcher, false)
    {
        this.dispatcher = dispatcher;
        this.Communicator = Communicator;
        this.Communicator.IsConnectedChanged += Communicator_IsConnectedChanged;

        // Subscribing to Tick does not start the timer; it runs once the ShouldConnect setter
        // starts it.
        ForceTimer.Tick += ForceTimer_Tick;

        LoadSettingsAsync(); //No need to save the settingsFile parameter
    }

    #endregion Constructors

    #region Events

    public event EventHandler<double> PanPositionChanged;

    public event EventHandler<double> TiltPositionChanged;

    public event EventHandler<bool> PTConnectedChanged;

    #endregion Events

    #region Properties

    public ICommunicator Communicator { get; set; }

    [Savable]
    public bool ForceConnection
    {
        get
        {
            return forceConnection;
        }

        set
        {
            Set(ref forceConnection, value);
        }
    }

    /// <summary>
    /// This is the cap that PanROT checks against. It is stored without a change notification or a
    /// device command, so changing it does not recheck a PanROT value already stored.
    /// </summary>
    public int PanMaxROT
    {
        get
        {
            return panMaxROT;
        }
        set
        {
            if (panMaxROT != value)
            {
                panMaxROT = value;
            }
        }
    }

    /// <summary>
    /// This is a device specific value that we use to control how many degrees the so S can move
    /// </summary>
    public int PanMaxSubAngle
    {
        get
        {
            return panMaxSub;
        }
        set
        {
            if (value != panMaxSub)
            {
                panMaxSub = value;
                // The field is stored before the command is built, so the getter reports the new
                // limit whatever the send does. The first argument is the axis code also passed to
                // ConvertPosition for PanPosition. The payload joins the prefix that
                // TiltMaxSubAngle also uses to the value formatted by PadValue with width 3.
                SendCommand(StringTable.Get(-126151477), StringTable.Get(-126151627) + PadValue(value, 3), Communicator, null);
            }
        }
    }

    /// <summary>
    /// This is a device specific value that we use to control how many degrees the so S can move
    /// </summary>
    public int PanMinSubAngle
    {
        get
        {
            return panMinSub;
        }
        set
        {
            // Unlike the tilt limits, no range test applies here: any value different from the
            // current one is stored and sent.
            if (value != panMinSub)
            {
                panMinSub = value;
                // Uses the same axis code as PanMaxSubAngle and the same prefix as
                // TiltMinSubAngle.
                SendCommand(StringTable.Get(-126151477), StringTable.Get(-126151635) + PadValue(value, 3), Communicator, null);
            }
        }
    }
    private double panPosition = 0f;

    /// <summary>
    /// Current position of the Rays Pan
    /// </summary>
    public double PanPosition
    {
        get
        {
            return this.panPosition;
        }
        set
        {
            // Uses exact double comparison, so the event fires only for a changed value and
            // repeated identical readings raise nothing.
            if (this.panPosition != value)
            {
                this.panPosition = value;
                // Subscribers receive ConvertPosition's result, not the raw stored position.
                PanPositionChanged?.Invoke(this, ConvertPosition(value, StringTable.Get(-126151477)));
            }
        }
    }

    /// <summary>
    /// The Rays Pan Rate of Turn in Degrees/second
    /// </summary>
    [Savable]
    public int PanROT
    {
        get
        {
            return panROT;
        }
        set
        {
            // Values equal to or above PanMaxROT are dropped silently. With the default cap of 32,
            // setting 31 is kept, while setting 32 leaves panROT at its old value.
            if (PanMaxROT > value)
            {
                Set(ref panROT, value);
            }
        }
    }

    public bool PTConnected
    {
        get
        {
            return ptConnected;
        }
        set
        {
            // PTConnectedChanged fires only on a transition and carries the new state.
            if (value != ptConnected)
            {
                ptConnected = value;
                PTConnectedChanged?.Invoke(this, value);
            }
        }
    }

    [Savable]
    public bool ShouldConnect
    {
        get
        {
            return shouldConnect;
        }
        set
        {
            // The block runs only when Set returns true, so assigning the current value again
            // neither reconnects nor restarts the timer.
            if (Set(ref shouldConnect, value))
            {
                // If the unit is already connected when this is turned on, no connect call is made
                // and the timer is not started.
                if (value && !PTConnected)
                {
                    ConnectCommunicator();

                    ForceTimer.Start();
                }
                else if (!value)
                {
                    // Turning this off clears the flag, which raises PTConnectedChanged if it was
                    // true, and stops the timer; no disconnect call is made here.
                    PTConnected = false;

                    ForceTimer.Stop();
                }
            }
        }
    }

    public PanTiltMode State
    {
        get
        {
            return state;
        }
        set
        {
            // Stored without any event or device command.
            if (value != state)
            {
                state = value;
            }
        }
    }

    /// <summary>
    /// The Delay after recieving a stop message before starting to record data from SubC Live
    /// </summary>
    [Savable]
    public int StopInterval
    {
        get
        {
            return stopInterval;
        }
        set
        {
            // Assigned directly rather than through Set, unlike the other Savable properties here.
            if (stopInterval != value)
            {
                stopInterval = value;
            }
        }
    }

    public int TiltMaxROT
    {
        get
        {
            return tiltMaxROT;
        }
        set
        {
            if (tiltMaxROT != value)
            {
                tiltMaxROT = value;
            }
        }
    }

    /// <summary>
    /// This is a device specific value that we use to control how many degrees the sub can move
    /// </summary>
    public int TiltMaxSubAngle
    {
        get
        {
            return tiltMaxSub;
        }
        set
        {
            // Only positive values that differ from the current limit are stored and sent; 0 or a
            // negative value is ignored.
            if (value != TiltMaxSubAngle && value > 0)
            {
                tiltMaxSub = value;
                // Uses the axis code passed to ConvertPosition for TiltPosition, with the same
                // prefix as PanMaxSubAngle.
                SendCommand(StringTable.Get(-126151485), StringTable.Get(-126151627) + PadValue(value, 3), Communicator, null);
            }
        }
    }

    /// <summary>
    /// This is a device specific value that we use to control how many degrees the sub can move
    /// </summary>
    public int TiltMinSubAngle
    {
        get
        {
            return tiltMinSub;
        }
        set
        {
            // Values of 999 or more are ignored. Any other change is stored and sent, including 0
            // or negative values.
            if (value != TiltMinSubAngle && value < 999)
            {
                tiltMinSub = value;
                SendCommand(StringTable.Get(-126151485), StringTable.Get(-126151635) + PadValue(value, 3), Communicator, null);
            }
        }
    }
    /// <summary>
    /// The tilt position is kept as an int while the pan position is a double, yet both events
    /// carry a double produced by ConvertPosition.
    /// </summary>
    private int tiltPosition = 0;

    public int TiltPosition
    {
        get
        {
            return tiltPosition;
        }
        set
        {
            if (tiltPosition != value)
            {
                tiltPosition = value;
                TiltPositionChanged?.Invoke(this, ConvertPosition(value, StringTable.Get(-126151485)));
            }
        }
    }

    /// <summary>
    /// The Rays Tilt Rate of Turn in Degrees/second
    /// </summary>
    [Savable]
    public int TiltROT
    {
        get
        {
            return tiltROT;
        }
        set
        {
            // Follows the same strict rule as PanROT: with TiltMaxROT at 32, 31 is the largest
            // value accepted.
            if (value < TiltMaxROT)
            {
                Set(ref tiltROT, value);
            }
        }
    }

    #endregion Properties
}
