/*
 * Tracks still images reported through a communicator and builds a thumbnail for a still that is
 * marked shortly after a StillsList entry. The constructor wires communicator events so IsSending
 * and IsSerialComms follow the link, and each connection change or data event runs GetStateCmd.
 * Received stills go to CaptureStill and marked ones to FinalizeStill, which looks for an entry
 * from the last ten seconds, sends GET_STATUS while BaseDirectory is empty, and calls
 * CreateThumbnail only on a non-serial link.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using SoldeNia.Standard.Extensions;
using AlsaRa.Helpers;
using AlsaRa.Models;
using SymeBex.Extras.Messaging.Interfaces;
using SymeBex.Communicators.DataTypes;
using SymeBex.Communicators.Interfaces;
using SymeBex.Settings.Interfaces;
using SymeBex.Interfaces;
using SymeBex.Helpers;

using SymeBex.Extras.Communicators;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;

public sealed partial class StillsViewModel : ObservableObject
{
    /// <summary>
    /// Each entry pairs a path with a time; FinalizeStill reads only the time and drops entries
    /// older than twenty seconds on every call.
    /// </summary>
    private readonly List<Tuple<string, DateTime>> _stillsList = new List<Tuple<string, DateTime>>();
    private readonly SelectableCommunicator _comms;
    private readonly IDialogService _dialogService;
    private readonly IDispatcher _dispatcher;
    private string _baseDir;
    private RelayCommand _getStateCmd;
    private bool _isSending;
    private bool _isSerialComms;
    private bool _isSerialThumbnailsEnabled;
    private ThumbnailItem _mostRecentThumbnail;
    private readonly ObservableCollection<ThumbnailItem> _rfcThumb = new ObservableCollection<ThumbnailItem>();
    private string _stillsDir;
    /// <summary>
    /// Window within which a StillsList entry counts as recent for FinalizeStill.
    /// </summary>
    private TimeSpan _timeDiff = TimeSpan.FromSeconds(10);

    public StillsViewModel(Action<EventHandler<string>> subscribeReceived, Action<EventHandler<string>> subscribeMarked, SelectableCommunicator comms, ISettingsService settings, IDialogService dialogService, IDispatcher dispatcher)
    {
        this._comms = comms;
        this._dispatcher = dispatcher;
        this._dialogService = dialogService;
        this._comms.IsSendingChanged += (o, a) => this.IsSending = a;
        PropertySetter propertySetter = new PropertySetter(this._comms, dispatcher);
        propertySetter.UseBoundary = true;
        propertySetter.ReactiveObjects.Add(this);
        // Set now and again on each connection or selection change; true only when the selected
        // communicator is a SoldeNiaObservableSerial.
        this.IsSerialComms = this._comms.SelectedCommunicator is SoldeNiaObservableSerial;
        this._comms.IsConnectedChanged += (o, a) => this.IsSerialComms = this._comms.SelectedCommunicator is SoldeNiaObservableSerial;
        this._comms.SelectedCommunicatorChanged += (o, a) => this.IsSerialComms = this._comms.SelectedCommunicator is SoldeNiaObservableSerial;
        // Together with the DataReceived handler, this runs GetState on every connection change
        // and every data event.
        this._comms.IsConnectedChanged += (o, a) => this.GetStateCmd.Execute(null);
        this._comms.DataReceived += (o, a) => this.GetStateCmd.Execute(null);
        subscribeReceived?.Invoke((o, s) => this.CaptureStill(s));
        subscribeMarked?.Invoke((o, s) => this.FinalizeStill(s));
    }

    public string BaseDirectory
    {
        get { return this._baseDir; }
        private set
        {
            this._baseDir = value;
        }
    }
    public RelayCommand GetStateCmd => this._getStateCmd ?? (this._getStateCmd = new RelayCommand(this.GetState));
    public bool IsSending
    {
        get { return this._isSending; }
        private set { this.Set(nameof(this.IsSending), ref this._isSending, value); }
    }
    public bool IsSerialComms
    {
        get { return this._isSerialComms; }
        private set { this.Set(nameof(this.IsSerialComms), ref this._isSerialComms, value); }
    }
    public bool IsSerialThumbnailsEnabled
    {
        get { return this._isSerialThumbnailsEnabled; }
        set { this.Set(nameof(this.IsSerialThumbnailsEnabled), ref this._isSerialThumbnailsEnabled, value); }
    }
    public ThumbnailItem MostRecentThumbnail
    {
        get { return this._mostRecentThumbnail; }
        set { this.Set(nameof(this.MostRecentThumbnail), ref this._mostRecentThumbnail, value); }
    }
    public ObservableCollection<ThumbnailItem> RayfinControlThumbnails => this._rfcThumb;
    public string StillsDirectory
    {
        get { return this._stillsDir; }
        set { this.Set(nameof(this.StillsDirectory), ref this._stillsDir, value); }
    }
    public List<Tuple<string, DateTime>> StillsList => this._stillsList;

    private async void FinalizeStill(string filePath)
    {
        filePath = filePath.Trim();
        // A path containing backslashes has them turned into the platform separator before the
        // extension edit; otherwise every ".jpg" is replaced, so "img1.jpg" becomes "img1TN.png".
        string systemFilePath = filePath.Contains('\\')
            ? filePath.Replace('\\', Path.DirectorySeparatorChar).ReplaceInRange(".jpg", "TN.png", -4, 0)
            : filePath.Replace(".jpg", "TN.png");
        // Example: with an entry stamped at time t, a call at t+8s builds a thumbnail, one at
        // t+15s does not but keeps the entry, and one at t+21s removes it.
        if (this.StillsList.Where(s => s.Item2.Add(this._timeDiff) >= DateTime.Now).Any())
        {
            // An empty BaseDirectory triggers an awaited GET_STATUS; the thumbnail is made only if
            // BaseDirectory is non-empty afterwards and the link is not serial.
            if (string.IsNullOrEmpty(this.BaseDirectory))
                await this._comms.SendSync(Commands.GET_STATUS);
            if (!this.IsSerialComms && !string.IsNullOrEmpty(this.BaseDirectory))
                this.CreateThumbnail(systemFilePath, filePath);
        }

        // Pruning runs whether or not a thumbnail was made, and uses twenty seconds rather than
        // the ten-second window.
        this.StillsList.RemoveAll(fp => fp.Item2.Add(TimeSpan.FromSeconds(20)) < DateTime.Now);
    }

    private async void CreateThumbnail(string thumbnailName, string filePath)
    {
        // The collection is cleared through the dispatcher before a new item replaces
        // MostRecentThumbnail; the item is named by the converted TN.png path while its image is
        // loaded from the original path.
        this._dispatcher.Invoke(this._rfcThumb.Clear);
        this.MostRecentThumbnail = new ThumbnailItem(thumbnailName, 96, 54, this._dispatcher);
        await this.MostRecentThumbnail.AddThumbnailAsync(new FileInfo(filePath));
    }
}
