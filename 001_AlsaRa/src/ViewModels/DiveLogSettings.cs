/*
 * Settings object for dive logging that holds the default file-name pattern and builds its tag
 * list from a "tags.txt" source read through the optional loader. Each entry's value is split into
 * a name and a brace-enclosed argument, turned into a command string, and stored as a Tags item
 * keyed by the entry's key. Without a loader the tag list stays empty.
 */
using SoldeNia.Core.Desktop.Models;
using GalaSoft.MvvmLight.CommandWpf;
using Microsoft.Win32;
using SymeBex.Extras.Messaging;
using SymeBex.Extras.Messaging.Interfaces;
using SymeBex.Extras;
using SymeBex.Extras.Settings;
using SymeBex.Interfaces;
using SymeBex.Settings.Interfaces;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using System.ComponentModel;

public sealed class DiveLogSettings : SavableObject
{
    #region ReadOnly Variables
    protected readonly IDialogService dialogService;
    protected readonly IHelpService helpService;
    protected readonly string fileFilter = "test.log";
    #endregion

    #region Protected Fields
    protected bool hasChanges = false;
    protected RelayCommand? saveCommand;
    protected RelayCommand? loadCommand;
    protected string statusMessage = string.Empty;
    #endregion

    #region Private Fields
    private bool _isRecording = false;
    private DirectoryInfo? _directory;
    private RelayCommand? _directoryCommand;
    private RelayCommand? _fileCommand;
    private FileInfo? _file;
    private int _recordingTime;
    private string? _lastEntry;
    private RelayCommand<string>? _sendFileCommand;
    private RelayCommand<string>? _browseRayfinSrcCommand;
    private readonly string _defaultName;
    private bool _useSysTime = true;
    private bool _logInMetric = true;
    private bool _logNewOnConnect = true;
    private string _jobLocation = string.Empty;
    private string _jobID = string.Empty;
    private string _dive = string.Empty;
    private string _jobDescription = string.Empty;
    private readonly ObservableCollection<Tags> _tags = new ObservableCollection<Tags>();
    #endregion

    #region Constructors
    public DiveLogSettings(ISettingsService settingsService, string? folderName, IHelpService helpService,
                                    IDialogService dialogService, IDispatcher dispatcher, string defaultFileName = "${hh}${mm}${ss}",
                                    string defaultDir = "", ILoader<Dictionary<string, string>, string>? loader = null,
                                    string? rayFinSource = "",
                                    bool usingControl = true, string logFileFilter = "SoldeNia Dive Log files (*.sdl) | *.sdl")
                                    : base(settingsService, folderName, dispatcher, false)
    {
        this.helpService = helpService;
        this.dialogService = dialogService;
        _defaultName = defaultFileName;

        if (loader != null)
        {
            var tagsFile = loader.Load("tags.txt");
            foreach (var tag in tagsFile)
            {
                // Lazy match up to the first '{' or the end: "Depth{m}" gives "Depth", and a value
                // without braces is kept whole; a value starting with '{' is also kept whole,
                // because at least one character is consumed first.
                var name = Regex.Match(tag.Value, ".+?(?=({)|($))").Groups[0].Value;
                // Greedy match between the first '{' and the last '}', so "Depth{m}" yields "m";
                // with no braces the match fails and GetTag receives an empty string.
                var args = SoldeNia.Core.Desktop.Models.Tags.GetTag(Regex.Match(tag.Value, "(?<={).+(?=})").Groups[0].Value);
                // Result has the form name, spacer, argument, spacer, with CliSpacer between the
                // parts and after them.
                var processCmd = name + SoldeNia.Core.Desktop.Models.Tags.CliSpacer + args + SoldeNia.Core.Desktop.Models.Tags.CliSpacer;
                _tags.Add(new SoldeNia.Core.Desktop.Models.Tags(tag.Key, processCmd));
            }
        }
    }
    #endregion

    #region Properties
    public string? DefaultFileName => _defaultName;
    public ObservableCollection<Tags> Tags => _tags;
    #endregion
}
