/*
 * Holds the video stream settings (bitrate, frame rate, port and resolution), a list of available
 * resolutions, and a streaming flag whose changes set IndicatorColor. The constructor stores the
 * communicator, preview input and dispatcher, and subscribes Communicator_DataReceived to the
 * communicator's DataReceived event. RestartCmd calls RestartStream, and VideoResolutionCmd passes
 * the chosen resolution string to SetVideoResolution; both are created on first read.
 */
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using SymeBex.Communicators.Interfaces;
using SymeBex.Interfaces;
using SymeBex.Settings.Interfaces;
using SymeBex.SubCLive.Interfaces;

public sealed partial class StreamViewModel : ObservableObject
{
    #region Fields

    private readonly IDispatcher dispatcher;
    private readonly IPreviewInput previewInput;
    private string indicatorColor;
    private bool isStreaming;
    private RelayCommand restartCmd;
    private int streamBitrate;
    private int streamFPS;
    private int streamPort;
    private string streamResolution;
    private RelayCommand<string> videoResolutionCmd;
    private readonly ICommunicator communicator;
    /// <summary>
    /// Readonly and starts empty; the same instance stays exposed through VideoResolutions, so
    /// items added later show up in bound views.
    /// </summary>
    private readonly ObservableCollection<string> videoResolutions = new ObservableCollection<string>();

    #endregion Fields

    #region Constructors

    public StreamViewModel(ISettingsService settingsService, ICommunicator communicator, IPreviewInput previewInput, IDispatcher dispatcher)
    {
        this.communicator = communicator;
        this.previewInput = previewInput;
        this.dispatcher = dispatcher;
        // Goes through the Communicator property, which reads the field, so this line must follow
        // the field assignment. A null communicator fails here.
        Communicator.DataReceived += Communicator_DataReceived;
    }

    #endregion Constructors

    #region Properties

    public ICommunicator Communicator
    {
        get
        {
            return communicator;
        }
    }

    public string IndicatorColor
    {
        get
        {
            return indicatorColor;
        }
        set
        {
            Set(ref indicatorColor, value);
        }
    }

    public bool IsStreaming
    {
        get
        {
            return isStreaming;
        }
        set
        {
            Set(ref isStreaming, value);
            // Recomputed on every assignment, even without a change: true picks one StringTable
            // colour entry and false picks the other. IndicatorColor stays null until IsStreaming
            // is first set.
            IndicatorColor = value ? StringTable.Get(-126139003) : StringTable.Get(-126138997);
        }
    }

    public RelayCommand RestartCmd
    {
        get
        {
            return restartCmd ?? (restartCmd = new RelayCommand(RestartStream));
        }
    }

    public int StreamBitrate
    {
        get
        {
            return streamBitrate;
        }
        set
        {
            Set(ref streamBitrate, value);
        }
    }

    public int StreamFPS
    {
        get
        {
            return streamFPS;
        }
        set
        {
            Set(ref streamFPS, value);
        }
    }

    public int StreamPort
    {
        get
        {
            return streamPort;
        }
        set
        {
            Set(ref streamPort, value);
        }
    }

    public string StreamResolution
    {
        get
        {
            return streamResolution;
        }
        set
        {
            Set(ref streamResolution, value);
        }
    }

    public RelayCommand<string> VideoResolutionCmd
    {
        get
        {
            return videoResolutionCmd ?? (videoResolutionCmd = new RelayCommand<string>(SetVideoResolution));
        }
    }

    public ObservableCollection<string> VideoResolutions
    {
        get
        {
            return videoResolutions;
        }
    }

    #endregion Properties
}
