/*
 * Mirrors the camera's still-image and burst capture settings over a text protocol. Commands send
 * backslash-separated requests such as \Cam\rate\set\+5 through the communicator, and the camera's
 * slash-separated replies are parsed in Communicator_DataReceived to update the bound properties.
 * When the connection comes up, Communicator_IsConnectedChanged queries the full state so those
 * properties fill in from the replies. Most numeric commands only send a request and leave the
 * property to change when the reply arrives. Each numeric setter refreshes its up/down commands,
 * so their enabled state follows the reported value.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

public sealed class CaptureViewModel : ObservableObject
{
    readonly SymeBex.Communicators.Interfaces.ICommunicator Communicator;
    private readonly SymeBex.Interfaces.IDispatcher dispatcher;

    public CaptureViewModel(SymeBex.Communicators.Interfaces.ICommunicator Communicator, SymeBex.Settings.Interfaces.ISettingsService settingsService, SymeBex.Extras.Messaging.Interfaces.IDialogService dialogService, SymeBex.Interfaces.IDispatcher dispatcher)
    {
        this.Communicator = Communicator;
        this.dispatcher = dispatcher;

        Communicator.IsConnectedChanged += Communicator_IsConnectedChanged;
        Communicator.DataReceived += Communicator_DataReceived;

        // The JPEG resolution list starts visible; ChangeRawResolution and ChangeStillImageFormat
        // hide it once the chosen format is "Raw".
        ShowJpgResolutions = true;
    }

    #region -- Cmrs --

    public RelayCommand BurstNameChangedCmd => burstNameChangedCmd ?? (burstNameChangedCmd = new RelayCommand(BurstNameChanged));
    RelayCommand burstNameChangedCmd;

    public RelayCommand BurstRateDownCmd => burstRateDownCmd ?? (burstRateDownCmd = new RelayCommand(DecreaseBurstRate, BurstRateCanAdjustDown));
    RelayCommand burstRateDownCmd;

    public RelayCommand BurstRateUpCmd => burstRateUpCmd ?? (burstRateUpCmd = new RelayCommand(IncreaseBurstRate, BurstRateCanAdjustUp));
    RelayCommand burstRateUpCmd;

    public RelayCommand<string> ImageFormatCmd => imageFormatCmd ?? (imageFormatCmd = new RelayCommand<string>(ChangeStillImageFormat));
    RelayCommand<string> imageFormatCmd;

    public RelayCommand JPEGQualityDownCmd => jpegQualityDownCmd ?? (jpegQualityDownCmd = new RelayCommand(DecreaseJPEGQuality, JPEGQualityCanAdjustDown));
    RelayCommand jpegQualityDownCmd;

    public RelayCommand JPEGQualityUpCmd => jpegQualityUpCmd ?? (jpegQualityUpCmd = new RelayCommand(IncreaseJPEGQuality, JPEGQualityCanAdjustUp));
    RelayCommand jpegQualityUpCmd;

    public RelayCommand JpegResolutionCmd => jpegResolutionCmd ?? (jpegResolutionCmd = new RelayCommand(JpegResolutionChanged));
    RelayCommand jpegResolutionCmd;

    public RelayCommand MaxFilesDownCmd => maxFilesDownCmd ?? (maxFilesDownCmd = new RelayCommand(DecreaseMaxFiles, CameraMaxFilesCanAdjustDown));
    RelayCommand maxFilesDownCmd;

    public RelayCommand MaxFilesUpCmd => maxFilesUpCmd ?? (maxFilesUpCmd = new RelayCommand(IncreaseMaxFiles, CameraMaxFilesCanAdjustUp));
    RelayCommand maxFilesUpCmd;

    public RelayCommand<string> RawResolutionCmd => rawResolutionCmd ?? (rawResolutionCmd = new RelayCommand<string>(ChangeRawResolution));
    RelayCommand<string> rawResolutionCmd;

    public RelayCommand SetBurstDirectoryCmd => setBurstDirectoryCmd ?? (setBurstDirectoryCmd = new RelayCommand(SetBurstDirectory));
    RelayCommand setBurstDirectoryCmd;

    public RelayCommand SetStillsDirectoryCmd => setStillsDirectoryCmd ?? (setStillsDirectoryCmd = new RelayCommand(SetStillsDirectory));
    RelayCommand setStillsDirectoryCmd;

    public RelayCommand StartBurstCmd => startBurstCmd ?? (startBurstCmd = new RelayCommand(StartBurst, CanStartBurst));
    RelayCommand startBurstCmd;

    public RelayCommand StillNameChangedCmd => stillNameChangedCmd ?? (stillNameChangedCmd = new RelayCommand(StillNameChanged));
    RelayCommand stillNameChangedCmd;

    public RelayCommand StopBurstCmd => stopBurstCmd ?? (stopBurstCmd = new RelayCommand(StopBurst, CanStopBurst));
    RelayCommand stopBurstCmd;

    /// <summary>
    /// These three take an absolute value from the UI, unlike the up/down commands, which send
    /// relative steps of 5 or 100.
    /// </summary>
    public RelayCommand<int> UpdateBurstRateCmd => updateBurstRateCmd ?? (updateBurstRateCmd = new RelayCommand<int>(UpdateCameraBurstRate));
    RelayCommand<int> updateBurstRateCmd;

    public RelayCommand<int> UpdateJPEGQualityCmd => updateJPEGQualityCmd ?? (updateJPEGQualityCmd = new RelayCommand<int>(UpdateJPEGQuality));
    RelayCommand<int> updateJPEGQualityCmd;

    public RelayCommand<int> UpdateMaxFilesPerDirectoryCmd => updateCameraMaxFilesPerDirectoryCmd ?? (updateCameraMaxFilesPerDirectoryCmd = new RelayCommand<int>(ChangeMaxFiles));
    RelayCommand<int> updateCameraMaxFilesPerDirectoryCmd;

    #endregion -- Cmrs --

    #region -- Props --

    public string BurstDirectory
    {
        get => burstDirectory;
        // Every "\Rayfin" occurrence is removed before the path helper strips illegal characters,
        // e.g. "D:\Rayfin\Dives" becomes "D:\Dives" before that second step.
        set => Set(nameof(BurstDirectory), ref burstDirectory, SoldeNia.Standard.Helpers.Paths.RemoveIllegalPathCharacters(value.Replace(@"\Rayfin", string.Empty)));
    }
    string burstDirectory;

    public string BurstName
    {
        get => burstName;
        set => Set(nameof(BurstName), ref burstName, value);
    }
    string burstName;

    public int BurstRate
    {
        get => burstRate;
        set
        {
            // Set returns true only when the value changes, so both burst-rate commands
            // re-evaluate their limits just then.
            if (Set(nameof(BurstRate), ref burstRate, value))
            {
                BurstRateDownCmd.RaiseCanExecuteChanged();
                BurstRateUpCmd.RaiseCanExecuteChanged();
            }
        }
    }
    int burstRate;

    public string ImageFormat
    {
        get => imageFormat;
        set
        {
            // Maps values onto the two ImageFormats entries: exactly "raw" becomes "JPEG", and
            // anything containing "Raw" (case-sensitive), such as "Raw" from ChangeRawResolution,
            // becomes "JPEG & Raw"; other values are stored unchanged.
            if (value == "raw")
                value = "JPEG";
            if (value.Contains("Raw"))
                value = "JPEG & Raw";

            Set(nameof(ImageFormat), ref imageFormat, value);
        }
    }
    string imageFormat;

    private readonly ObservableCollection<string> imageFormats = new ObservableCollection<string>()
    {
        "JPEG",
        "JPEG & Raw"
    };
    public ObservableCollection<string> ImageFormats => imageFormats;

    /// <summary>
    /// Null is both the starting value and the result of any burst-state reply other than "yes" or
    /// "no", and it enables both the start and the stop command.
    /// </summary>
    public bool? IsBursting
    {
        get => isBursting;
        set
        {
            Set(nameof(IsBursting), ref isBursting, value);
        }
    }
    bool? isBursting;

    public bool IsRecording
    {
        get => isRecording;
        set
        {
            Set(nameof(IsRecording), ref isRecording, value);
        }
    }
    bool isRecording;

    public int JPEGQuality
    {
        get => jpegQuality;
        set
        {
            if (Set(nameof(JPEGQuality), ref jpegQuality, value))
            {
                JPEGQualityDownCmd.RaiseCanExecuteChanged();
                JPEGQualityUpCmd.RaiseCanExecuteChanged();
            }
        }
    }
    int jpegQuality;

    public string JPEGResolution
    {
        get => jpegResolution;
        set => Set(nameof(JPEGResolution), ref jpegResolution, value);
    }
    string jpegResolution;

    private readonly ObservableCollection<string> jpegResolutions = new ObservableCollection<string>();
    public ObservableCollection<string> JPEGResolutions => jpegResolutions;

    public int MaxFilesPerDirectory
    {
        get => maxFilesPerDirectory;
        set
        {
            if (Set(nameof(MaxFilesPerDirectory), ref this.maxFilesPerDirectory, value))
            {
                MaxFilesDownCmd.RaiseCanExecuteChanged();
                MaxFilesUpCmd.RaiseCanExecuteChanged();
            }
        }
    }
    /// <summary>
    /// Used until the camera reports its own value through a /Cam/folder/maxPerDCIM reply.
    /// </summary>
    int maxFilesPerDirectory = 1000;

    private readonly ObservableCollection<string> rawResolutions = new ObservableCollection<string>();
    public ObservableCollection<string> RawResolutions => rawResolutions;

    public bool ShowJpgResolutions
    {
        get => showJpgResolutions;
        set => Set(nameof(ShowJpgResolutions), ref showJpgResolutions, value);
    }
    bool showJpgResolutions;

    public string StillName
    {
        get => stillName;
        set => Set(nameof(StillName), ref stillName, value);
    }
    string stillName;

    public string StillsDirectory
    {
        get => stillsDirectory;
        // Unlike BurstDirectory, only the "\Rayfin" removal is applied here, with no
        // illegal-character stripping.
        set => Set(nameof(StillsDirectory), ref stillsDirectory, value.Replace(@"\Rayfin", string.Empty));
    }
    string stillsDirectory;

    #endregion -- Props --

    #region -- Bool Funcs --

    /// <summary>
    /// Limits are checked against the last reported value, not the value after the step: at
    /// JPEGQuality 12 the down command is still enabled and asks the camera for -5.
    /// </summary>
    bool JPEGQualityCanAdjustDown() => JPEGQuality > 10;
    bool JPEGQualityCanAdjustUp() => JPEGQuality < 100;

    bool BurstRateCanAdjustDown() => BurstRate > 10;

    bool BurstRateCanAdjustUp() => BurstRate < 200;

    bool CanStartBurst() => IsBursting != true;

    bool CanStopBurst() => IsBursting != false;

    /// <summary>
    /// Max files may go down while above 0, so a reported 50 still allows a -100 step request.
    /// </summary>
    bool CameraMaxFilesCanAdjustDown() => MaxFilesPerDirectory > 0;

    bool CameraMaxFilesCanAdjustUp() => MaxFilesPerDirectory < 10000;

    #endregion -- Bool Funcs --

    #region -- Funcs --

    async void BurstNameChanged()
    {
        // Sends the new name, then swaps the last path segment locally before the setter's
        // cleanup: "D:\Dives\Old" with BurstName "New" becomes "D:\Dives\New". With no backslash,
        // LastIndexOf gives -1 and the directory becomes just the name.
        await Communicator?.SendAsync(@"\Cam\name\burst\set\" + BurstName);
        if (BurstDirectory != null)
            BurstDirectory = BurstDirectory.Substring(0, BurstDirectory.LastIndexOf('\\') + 1) + BurstName;
    }

    /// <summary>
    /// Relative steps leave the arithmetic to the camera; BurstRate changes only when the /Cam/rate
    /// reply is parsed.
    /// </summary>
    async void DecreaseBurstRate() => await Communicator?.SendAsync(@"\Cam\rate\set\-5");

    async void IncreaseBurstRate() => await Communicator?.SendAsync(@"\Cam\rate\set\+5");

    async void DecreaseJPEGQuality() => await Communicator?.SendAsync(@"\Cam\still\quality\jpeg\set\-5");

    async void IncreaseJPEGQuality() => await Communicator?.SendAsync(@"\Cam\still\quality\jpeg\set\+5");

    async void DecreaseMaxFiles() => await Communicator?.SendAsync(@"\Cam\folder\maxPerDCIM\set\-100");

    async void IncreaseMaxFiles() => await Communicator?.SendAsync(@"\Cam\folder\maxPerDCIM\set\+100");

    async void JpegResolutionChanged() => await Communicator?.SendAsync(@"\Cam\still\jpg\resolution\set\" + JPEGResolution);

    async void StillNameChanged()
    {
        await Communicator.SendAsync(@"\Cam\name\still\set\" + StillName);

        StillName = StillName;
    }

    /// <summary>
    /// The resolution is sent as given, then a "RAW_" prefix collapses to "Raw". The ImageFormat
    /// setter turns "Raw" into "JPEG &amp; Raw", and it also hides the JPEG list, so "RAW_A" gives
    /// "JPEG &amp; Raw" with no JPEG list.
    /// </summary>
    async void ChangeRawResolution(string p)
    {
        await Communicator.SendAsync(@"\Cam\still\raw\resolution\set\" + p);
        if (p.StartsWith("RAW_"))
            p = "Raw";

        ImageFormat = p;

        ShowJpgResolutions = p != "Raw";
    }

    async void ChangeMaxFiles(int p) => await Communicator?.SendAsync(@"\Cam\folder\maxPerDCIM\set\" + p.ToString());

    /// <summary>
    /// Unlike ChangeRawResolution, the "RAW_" prefix is collapsed to "Raw" before sending, and
    /// ImageFormat is not set here but left to whatever format reply arrives.
    /// </summary>
    async void ChangeStillImageFormat(string p)
    {
        if (p == null)
            return;

        if (p.StartsWith("RAW_"))
            p = "Raw";

        await Communicator.SendAsync(@"\Cam\still\format\set\" + p);

        ShowJpgResolutions = p != "Raw";
    }

    async void SetBurstDirectory()
    {
        // Querying right after setting makes the camera echo the stored directory, whose reply
        // updates BurstDirectory and then prompts a burst-name query.
        await Communicator?.SendAsync(@"\Cam\dir\burst\set\" + BurstDirectory);
        await (Communicator?.SendAsync(@"\Cam\dir\burst"));
    }

    async void SetStillsDirectory()
    {
        await Communicator?.SendAsync(@"\Cam\dir\still\set\" + StillsDirectory);
        await (Communicator?.SendAsync(@"\Cam\dir\still"));
    }

    async void StartBurst() => await Communicator?.SendAsync(@"\Cam\burst\start");

    async void StopBurst() => await Communicator?.SendAsync(@"\Cam\burst\stop");

    async void UpdateCameraBurstRate(int p) => await Communicator?.SendAsync(@"\Cam\rate\set\" + p.ToString());

    async void UpdateJPEGQuality(int p) => await Communicator?.SendAsync(@"\Cam\still\quality\jpeg\set\" + p.ToString());

    #endregion -- Funcs --

    #region -- Parsing --

    /// <summary>
    /// Only the transition to connected does anything: after a 100 ms pause it asks for the general
    /// state and both resolution lists, then sends the directory, burst-state and format queries
    /// from inside a UI-thread dispatcher call.
    /// </summary>
    async void Communicator_IsConnectedChanged(object sender, bool e)
    {
        if (e)
        {
            await Task.Delay(100);
            await Communicator.SendAsync(@"\Cam");
            await Communicator.SendAsync(@"\Cam\still\raw\resolutions");
            await Communicator.SendAsync(@"\Cam\still\jpg\resolutions");

            await dispatcher.ExecuteOnUIThreadAsync(async () =>
            {
                await Communicator.SendAsync(@"\Cam\dir\still");
                await Communicator.SendAsync(@"\Cam\dir\burst");
                await Communicator.SendAsync(@"\Cam\burst\isran");
                await Communicator.SendAsync(@"\Cam\still\format");
            });
        }
    }

    /// <summary>
    /// The plural resolution-list replies are matched first because their text also starts with the
    /// singular resolution prefixes handled further down.
    /// </summary>
    async void Communicator_DataReceived(object sender, string e)
    {
        if (e == null)
            return;

        if (e.StartsWith("/Cam/still/raw/resolutions"))
        {
            RawResolutions.Clear();
            // The text after the prefix is split on commas without trimming; an empty remainder
            // adds one empty-string entry.
            foreach (var ev in e.Replace("/Cam/still/raw/resolutions", string.Empty).Split(','))
            {
                RawResolutions.Add(ev);
            }
        }
        else if (e.StartsWith("/Cam/still/jpg/resolutions"))
        {
            JPEGResolutions.Clear();
            foreach (var ev in e.Replace("/Cam/still/jpg/resolutions", string.Empty).Split(','))
            {
                JPEGResolutions.Add(ev);
            }
        }
        else if (e.StartsWith("/"))
        {
            // Splitting on '/' yields a leading empty item, so "/Cam/rate/50" gives items[3] =
            // "50" and "/Cam/name/burst/Dive" gives items[4] = "Dive"; the index used in each
            // branch below follows from its prefix depth.
            var items = e.Split('/');
            if (items.Length < 2)
                return;

            #region -- Basic Checks --

            if (e.StartsWith("/Cam/name/burst"))
            {
                BurstName = items[4];
            }
            else if (e.StartsWith("/Cam/rate"))
            {
                // A non-numeric rate is ignored rather than thrown.
                if (int.TryParse(items[3], out int rate))
                    BurstRate = rate;
            }
            else if (e.StartsWith("/Cam/record/isrecording"))
            {
                IsRecording = items[4] == "yes";
            }
            else if (e.StartsWith("/Cam/burst/isran"))
            {
                switch (items[4])
                {
                    case "yes":
                        // Known answers are applied through the dispatcher's UI thread; any other
                        // answer clears IsBursting directly on the calling thread.
                        dispatcher.ExecuteOnUIThread(() => IsBursting = true);
                        break;
                    case "no":
                        dispatcher.ExecuteOnUIThread(() => IsBursting = false);
                        break;
                    default:
                        IsBursting = null;
                        break;
                }
            }
            else if (e.StartsWith("/Cam/still"))
            {
                if (e.StartsWith("/Cam/still/quality/jpeg"))
                {
                    // Five-level prefix, so the value is items[5], e.g.
                    // "/Cam/still/quality/jpeg/85" gives 85.
                    JPEGQuality = int.Parse(items[5]);
                }
                else if (e.StartsWith("/Cam/still/name"))
                {
                    StillName = items[4];
                }
                else if (e.StartsWith("/Cam/still/format"))
                {
                    ImageFormat = items[4];
                }
                else if (e.StartsWith("/Cam/still/jpg/resolution"))
                {
                    JPEGResolution = items[5];
                }
                else if (e.StartsWith("/Cam/still/raw/resolution"))
                {
                    // The singular raw-resolution reply feeds ImageFormat, so its value passes
                    // through the setter's "raw"/"Raw" mapping.
                    ImageFormat = items[5];
                }
            }
            #endregion -- Basic Checks --

            #region -- Duplicative Checks --

            // This block runs even when a branch above already matched; the max-files test is a
            // separate if, while the two directory tests exclude each other.
            if (e.StartsWith("/Cam"))
            {
                #region -- Still dir --

                if (e.StartsWith("/Cam/folder/maxPerDCIM"))
                {
                    if (int.TryParse(items[4], out int files))
                        MaxFilesPerDirectory = files;
                }
                if (e.StartsWith("/Cam/dir/burst"))
                {
                    // Only the single segment after the prefix is kept, e.g.
                    // "/Cam/dir/burst/Dives" sets BurstDirectory to "Dives" before the setter's
                    // cleanup.
                    BurstDirectory = items[4];
                    // When a value follows the prefix, the burst-name query is sent; its
                    // /Cam/name/burst reply sets BurstName.
                    if (e.StartsWith("/Cam/dir/burst/"))
                    {
                        await Communicator.SendAsync(@"\Cam\name\burst");
                    }
                }
                else if (e.StartsWith("/Cam/dir/still"))
                {
                    // Same pattern as the burst directory: one segment is stored, then the
                    // still-name query is sent.
                    StillsDirectory = items[4];

                    if (e.StartsWith("/Cam/dir/still/"))
                    {
                        await Communicator.SendAsync(@"\Cam\name\still");
                    }
                }
                #endregion -- Still Dir --
            }
            #endregion -- Duplicative Checks --
        }
    }
    #endregion -- Parsing --
}
