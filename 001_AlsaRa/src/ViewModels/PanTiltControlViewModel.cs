/*
 * Exposes the manual pan/tilt controls: commands for moving left, right, up and down, going to a
 * target, stopping everything or one axis, and setting endstop disabling. Each command is created
 * lazily and calls a handler of matching name. Pan, Tilt, DisableEndstopsOnStart and
 * SelectedRotation are notifying properties for the view, and RotationDegrees lists the rotation
 * choices. The constructor stores the communicator and fills RotationDegrees with four StringTable
 * entries, the first of which is also the initial SelectedRotation.
 */
using System.Collections.Generic;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using SymeBex.Communicators.Interfaces;

public sealed partial class PanTiltControlViewModel : ObservableObject
{
    #region Fields

    private readonly ICommunicator communicator;
    private bool disableEndstopsOnStart;
    private int pan;
    private RelayCommand<int> panGotoCmd;
    private RelayCommand panLeftCmd;
    private RelayCommand panRightCmd;
    private RelayCommand<bool> setDisableEndstopsCmd;
    private RelayCommand stopCmd;
    private RelayCommand stopPanCmd;
    private RelayCommand stopTiltCmd;
    private int tilt;
    private RelayCommand tiltDownCmd;
    private RelayCommand<int> tiltGotoCmd;
    private RelayCommand tiltUpCmd;
    /// <summary>
    /// Uses the same entry that is added first to RotationDegrees, so the initial selection matches
    /// the first choice.
    /// </summary>
    private string selectedRotation = StringTable.Get(-126151349);
    /// <summary>
    /// A plain List raises no change notifications. That works here because it is filled in the
    /// constructor, before anything can read RotationDegrees.
    /// </summary>
    private readonly List<string> rotationDegrees = new List<string>();

    #endregion Fields

    #region Constructors

    public PanTiltControlViewModel(ICommunicator communicator)
    {
        this.communicator = communicator;
        // The insertion order here is the order in which the choices appear.
        RotationDegrees.Add(StringTable.Get(-126151349));
        RotationDegrees.Add(StringTable.Get(-126130551));
        RotationDegrees.Add(StringTable.Get(-126130560));
        RotationDegrees.Add(StringTable.Get(-126130502));
    }

    #endregion Constructors

    #region Properties

    public bool DisableEndstopsOnStart
    {
        get
        {
            return disableEndstopsOnStart;
        }
        set
        {
            Set(ref disableEndstopsOnStart, value);
        }
    }

    public int Pan
    {
        get
        {
            return pan;
        }
        set
        {
            Set(ref pan, value);
        }
    }

    /// <summary>
    /// The int parameter goes straight to PanGoto as the target; TiltGotoCmd works the same way
    /// with TiltGoto.
    /// </summary>
    public RelayCommand<int> PanGotoCmd
    {
        get
        {
            return panGotoCmd ?? (panGotoCmd = new RelayCommand<int>(PanGoto));
        }
    }

    public RelayCommand PanLeftCmd
    {
        get
        {
            return panLeftCmd ?? (panLeftCmd = new RelayCommand(PanLeft));
        }
    }

    public RelayCommand PanRightCmd
    {
        get
        {
            return panRightCmd ?? (panRightCmd = new RelayCommand(PanRight));
        }
    }

    public List<string> RotationDegrees
    {
        get
        {
            return rotationDegrees;
        }
    }

    public string SelectedRotation
    {
        get
        {
            return selectedRotation;
        }
        set
        {
            Set(ref selectedRotation, value);
        }
    }

    /// <summary>
    /// Takes a bool parameter that is passed to SetDisableEndstops. No link to the
    /// DisableEndstopsOnStart property is made here.
    /// </summary>
    public RelayCommand<bool> SetDisableEndstopsCmd
    {
        get
        {
            return setDisableEndstopsCmd ?? (setDisableEndstopsCmd = new RelayCommand<bool>(SetDisableEndstops));
        }
    }

    public RelayCommand StopCmd
    {
        get
        {
            return stopCmd ?? (stopCmd = new RelayCommand(Stop));
        }
    }

    public RelayCommand StopPanCmd
    {
        get
        {
            return stopPanCmd ?? (stopPanCmd = new RelayCommand(StopPan));
        }
    }

    public RelayCommand StopTiltCmd
    {
        get
        {
            return stopTiltCmd ?? (stopTiltCmd = new RelayCommand(StopTilt));
        }
    }

    public int Tilt
    {
        get
        {
            return tilt;
        }
        set
        {
            Set(ref tilt, value);
        }
    }

    public RelayCommand TiltDownCmd
    {
        get
        {
            return tiltDownCmd ?? (tiltDownCmd = new RelayCommand(TiltDown));
        }
    }

    public RelayCommand<int> TiltGotoCmd
    {
        get
        {
            return tiltGotoCmd ?? (tiltGotoCmd = new RelayCommand<int>(TiltGoto));
        }
    }

    public RelayCommand TiltUpCmd
    {
        get
        {
            return tiltUpCmd ?? (tiltUpCmd = new RelayCommand(TiltUp));
        }
    }

    #endregion Properties
}
