/*
 * Backs a recording settings view. Each setting is a property that raises change notifications
 * through Set, and the buttons bind to commands that are built on first access. Assigning
 * DiskSpaceRemainingGB or Preset calls UpdateRecordingTime, and the quality commands pass a fixed
 * format to ChangeQuality. The constructor subscribes to the communicator's connection and data
 * events. The video name reaches the device only when VideoNameChangedCmd runs.
 */
using System;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using SoldeNia.Standard.Helpers;
using SymeBex.Attributes;
using SymeBex.Communicators.Commands;
using SymeBex.Communicators.DataTypes;
using SymeBex.Communicators.Interfaces;
using SymeBex.Converters;
using SymeBex.Enums;
using SymeBex.Extras.Messaging.Interfaces;
using SymeBex.Interfaces;
using SymeBex.Settings.Interfaces;

public sealed partial class RecordingViewModel : ObservableObject
{
    readonly IDispatcher _dispatcher;
    double mDiskSpaceRemainingGB;
    string mEncoder;
    /// <summary>
    /// Created once and never replaced, so a view bound to Encoders keeps seeing the same
    /// collection as items change.
    /// </summary>
    readonly System.Collections.ObjectModel.ObservableCollection<string> mEncoders = new System.Collections.ObjectModel.ObservableCollection<string>();
    RelayCommand? mFileDurationCmd;
    RelayCommand? mFileSizeCmd;
    TimeSpan mMaxFileDuration;
    long mMaxFileSize;
    VideoFormat mPreset;
    RelayCommand? mQuality4KCmd;
    RelayCommand? mQualityHDCmd;
    RelayCommand? mQualitySDCmd;
    string mRecordingTimeRemaining;
    RelayCommand? mSetVideosDirectoryCmd;
    RelayCommand<string>? mVideoEncoderCmd;
    string mVideoName;
    RelayCommand? mVideoNameChangedCmd;
    string mVideosDirectory;

    public RecordingViewModel(ICommunicator comm, ISettingsService settingsService, IDialogService dialogService, IDispatcher dispatcher)
    {
        Communicator = comm;
        _dispatcher = dispatcher;

        // These handlers give the communicator a reference to this view model, which keeps it
        // alive while the subscriptions remain.
        Communicator.IsConnectedChanged += Communicator_IsConnectedChanged;
        Communicator.DataReceived += Communicator_DataReceived;
    }

    public System.Collections.ObjectModel.ObservableCollection<string> Encoders => mEncoders;
    public ICommunicator Communicator { get; }

    public double DiskSpaceRemainingGB
    {
        get => mDiskSpaceRemainingGB;
        set
        {
            // UpdateRecordingTime runs after every assignment, even when Set finds the value
            // unchanged and raises no notification.
            Set(nameof(DiskSpaceRemainingGB), ref mDiskSpaceRemainingGB, value);
            UpdateRecordingTime();
        }
    }

    public string Encoder
    {
        get => mEncoder;
        set => Set(nameof(Encoder), ref mEncoder, value);
    }

    public RelayCommand FileDurationCmd
    {
        get
        {
            // Created on first read and cached, so every binding gets the same command instance.
            return mFileDurationCmd ?? (mFileDurationCmd = new RelayCommand(SetFileDuration));
        }
    }

    public RelayCommand FileSizeCmd
    {
        get
        {
            return mFileSizeCmd ?? (mFileSizeCmd = new RelayCommand(SetFileSize));
        }
    }

    /// <summary>
    /// Tags the property with a converter type that code reading these attributes can use to turn
    /// stored text into a TimeSpan.
    /// </summary>
    [Converter(typeof(StringToTimeSpan))]
    public TimeSpan MaxFileDuration
    {
        get => mMaxFileDuration;
        set => Set(nameof(MaxFileDuration), ref mMaxFileDuration, value);
    }

    public long MaxFileSize
    {
        get => mMaxFileSize;
        set => Set(nameof(MaxFileSize), ref mMaxFileSize, value);
    }

    /// <summary>
    /// Both attribute kinds name the same converter, so either reader gets the same
    /// string-to-format conversion.
    /// </summary>
    [Converter(typeof(StringToVideoFormat))]
    [SoldeNia.Standard.Attributes.PropertyConverter(typeof(StringToVideoFormat))]
    public VideoFormat Preset
    {
        get => mPreset;
        set
        {
            Set(nameof(Preset), ref mPreset, value);
            UpdateRecordingTime();
        }
    }

    public RelayCommand Quality4KCmd
    {
        get
        {
            // Each quality command makes a fixed call into ChangeQuality, and only the format
            // value differs among 4K, HD and SD.
            return mQuality4KCmd ?? (mQuality4KCmd = new RelayCommand(() => ChangeQuality(VideoFormat.UHD)));
        }
    }

    public RelayCommand QualityHDCmd
    {
        get
        {
            return mQualityHDCmd ?? (mQualityHDCmd = new RelayCommand(() => ChangeQuality(VideoFormat.HD)));
        }
    }

    public RelayCommand QualitySDCmd
    {
        get
        {
            return mQualitySDCmd ?? (mQualitySDCmd = new RelayCommand(() => ChangeQuality(VideoFormat.SD)));
        }
    }

    public string RecordingTimeRemaining
    {
        get => mRecordingTimeRemaining;
        set => Set(nameof(RecordingTimeRemaining), ref mRecordingTimeRemaining, value);
    }

    public RelayCommand SetVideosDirectoryCmd
    {
        get
        {
            return mSetVideosDirectoryCmd ?? (mSetVideosDirectoryCmd = new RelayCommand(SetDefaultDirectory));
        }
    }

    public RelayCommand<string> VideoEncoderCmd
    {
        get
        {
            return mVideoEncoderCmd ?? (mVideoEncoderCmd = new RelayCommand<string>(SetEncoder));
        }
    }

    public string VideoName
    {
        get => mVideoName;
        set
        {
            // The raw value is printed before cleaning, so console output can differ from the name
            // that is stored.
            Console.WriteLine(value);
            Set(nameof(VideoName), ref mVideoName, Paths.RemoveIllegalFileOrFolderCharacters(value));
        }
    }

    public RelayCommand VideoNameChangedCmd
    {
        get
        {
            // RelayCommand takes an Action, so this async lambda runs fire-and-forget and Execute
            // returns before SendAsync completes.
            return mVideoNameChangedCmd ?? (mVideoNameChangedCmd = new RelayCommand(async () => await Communicator.SendAsync(Qprop.SetSet(SetQprop.Vident, VideoName))));
        }
    }

    public string VideosDirectory
    {
        get => mVideosDirectory;
        // A null value throws on Replace. Otherwise every occurrence of the literal segment is
        // removed first, so a path ending in that segment loses it before Windows path cleaning.
        set => Set(nameof(VideosDirectory), ref mVideosDirectory, Paths.RemoveIllegalPathCharacters(value.Replace(@"\Rayfin", string.Empty), Paths.FileSystem.Windows));
    }
}
