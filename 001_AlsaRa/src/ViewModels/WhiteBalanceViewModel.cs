/*
 * Manages a device's white-balance presets and its red, green and blue gains through the
 * communicator. Presets live in WhiteBalances as (name, flag) tuples. Selecting one records the
 * previous selection, invokes _wbUpdated and copies the name into WhiteBalancePresetName. Adding,
 * modifying and deleting presets send prefixed command strings to the device, and modify or delete
 * then calls RequestPresetRange. Each gain setter derives a rounded percentage and refreshes its
 * up/down commands' enabled state. Device replies arrive through OnDataReceived, which is
 * subscribed at construction.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using SymeBex.Interfaces;
using SymeBex.Communicators.Interfaces;
using SymeBex.Extras.Messaging;
using SymeBex.Extras.Messaging.Interfaces;
using SymeBex.Settings.Interfaces;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

public sealed partial class WhiteBalanceViewModel : ObservableObject
{
    /// <summary>
    /// Placeholder entry named "Select" whose flag is true. Because CanSave requires a false flag,
    /// this entry can never be saved. It is also the initial selection.
    /// </summary>
    private static readonly Tuple<string, bool> nullTuple = new Tuple<string, bool>("Select", true);

    private readonly ObservableCollection<string> _presetsRange = new ObservableCollection<string>();

    private readonly ObservableCollection<string> _wbRange = new ObservableCollection<string>();

    private readonly ObservableCollection<Tuple<string, bool>> _whiteBalances =
        new ObservableCollection<Tuple<string, bool>>();

    private readonly ICommunicator _communicator;
    private readonly IDispatcher _dispatcher;
    private RelayCommand _addNewPresetCmd;
    private double _b;
    private RelayCommand _bDownCmd;
    private int _bPercent;
    private RelayCommand _bUpCmd;
    private bool _canAdd;
    private RelayCommand _cancelAddPresetCmd;
    private double _g;
    private RelayCommand _gDownCmd;
    private int _gPercent;

    private RelayCommand _gUpCmd;
    private bool _hasChanged;
    private bool _isAddingPreset;
    private RelayCommand _modifyWhiteBalancePresetCmd;
    private double _r;
    private RelayCommand _rDownCmd;
    private int _rPercent;
    private RelayCommand _rUpCmd;
    private Tuple<string, bool> _selectedWhiteBalanceValue = nullTuple;
    /// <summary>
    /// Updated by the SelectedWhiteBalanceValue setter before each assignment attempt.
    /// </summary>
    private Tuple<string, bool> _previouslySelectedWhiteBalanceValue;
    private RelayCommand<int> _updateBCmd;
    private RelayCommand<int> _updateGCmd;
    private RelayCommand<int> _updateRCmd;
    private RelayCommand _updateWhiteBalancePresetNameCmd;

    private string _wb;
    private RelayCommand<string> _wbAutoCmd;
    private RelayCommand _wbCmd;
    private string _wbText;
    /// <summary>
    /// Invoked with ?. everywhere shown, so a null handler is simply skipped.
    /// </summary>
    private EventHandler _wbUpdated;

    public WhiteBalanceViewModel(ICommunicator communicator, ISettingsService settingsService,
        IDialogService dialogService,
        IDispatcher dispatcher)
    {
        _communicator = communicator;
        _dispatcher = dispatcher;
        _communicator.IsConnectedChanged += Connected;
        _communicator.DataReceived += OnDataReceived;
        // Connected runs once here whether or not the communicator is connected yet, after both
        // handlers are attached.
        Connected();
    }

    private async void ResetWhiteBalance(bool skipReset)
    {
        // The WhiteBalance setter maps DefaultPresetName to "Select", so a reset stores the
        // placeholder name.
        if (!skipReset) WhiteBalance = DefaultPresetName;
    }

    private async Task NotifyPresetChangeAsync()
    {
        // The default preset is never sent. Other names go out with the _wbSetCmd prefix, and that
        // send is not awaited, so the 250 ms delay starts immediately.
        if (!SelectedWhiteBalanceValue.Item1.Equals(DefaultPresetName))
            _ = _communicator.SendAsync($"{_wbSetCmd}{SelectedWhiteBalanceValue.Item1}");
        // Pauses 250 ms before notifying listeners and copying the selected name into the text
        // property.
        await Task.Delay(250);
        _wbUpdated?.Invoke(this, new EventArgs());
        WhiteBalancePresetName = SelectedWhiteBalanceValue.Item1;
    }

    private async Task AddPresetAsync()
    {
        var preset = new Tuple<string, bool>(WhiteBalancePresetName, false);
        // Added through the dispatcher because the collection is bound to the view. If _dispatcher
        // is null, the tuple is not added but still becomes the selection.
        _dispatcher?.Invoke(() => WhiteBalances.Add(preset));
        // Writes the field directly, skipping the setter. The previous selection and _wbUpdated
        // are therefore left untouched, and PropertyChanged is raised by hand.
        _selectedWhiteBalanceValue = preset;
        RaisePropertyChanged(nameof(SelectedWhiteBalanceValue));
        await _communicator.SendAsync($"{_wbModCmd}{WhiteBalancePresetName}");
        // The adding state clears only after the modify command has been sent.
        IsAddingPreset = false;
    }

    private async Task ModifyPresetAsync()
    {
        if (HasChanged)
        {
            var presetName = WhiteBalancePresetName;
            // When values changed, the current settings are stored under the typed name with the
            // _wbModCmd prefix.
            await _communicator.SendAsync($"{_wbModCmd}{presetName}");
            // If no preset has that name, FirstOrDefault returns null and the setter ignores it,
            // leaving the selection unchanged.
            SelectedWhiteBalanceValue = WhiteBalances.FirstOrDefault(i => i.Item1.Equals(presetName));
            HasChanged = false;
        }
        else
        {
            // Captured first, because the selection may be reset below and the delete command must
            // still name the original preset.
            var deletedPreset = SelectedWhiteBalanceValue;
            if (SelectedWhiteBalanceValue.Item1.Equals(WhiteBalancePresetName))
            {
                // When the selected preset is the one named in the text field, the selection falls
                // back to the placeholder before the delete is sent.
                SelectedWhiteBalanceValue = nullTuple;
                UpdateWhiteBalance();
            }

            _ = _communicator.SendAsync($"{_wbDltCmd}{deletedPreset.Item1}");
        }

        // Runs after either branch, so the preset list is re-requested after both a save and a
        // delete.
        RequestPresetRange();
    }

    #region Properties and their commands

    public RelayCommand AddNewPresetCmd => _addNewPresetCmd ??
                                           (_addNewPresetCmd = new RelayCommand(AddNewPreset));

    public double Blue
    {
        get => _b;
        set
        {
            if (Set(ref _b, value))
            {
                // Percent is the gain times 33.33, rounded. For example, 3.0 gives 99.99, which
                // becomes 100, and 1.5 gives 49.995, which becomes 50.
                BPercent = Convert.ToInt32(value * 33.33);
                BUpCmd.RaiseCanExecuteChanged();
                BDownCmd.RaiseCanExecuteChanged();
            }
        }
    }

    public RelayCommand BDownCmd => _bDownCmd ??
                                    (_bDownCmd = new RelayCommand(BDown, BDown_CanExecute));

    public int BPercent
    {
        get => _bPercent;
        set => Set(ref _bPercent, value);
    }

    public RelayCommand BUpCmd => _bUpCmd ?? (_bUpCmd = new RelayCommand(BUp, BUp_CanExecute));

    public bool CanAdd
    {
        get => _canAdd;
        set => Set(ref _canAdd, value);
    }

    public RelayCommand CancelAddPresetCmd => _cancelAddPresetCmd ??
                                              (_cancelAddPresetCmd = new RelayCommand(CancelAddPreset));

    /// <summary>
    /// Recomputed on each read. Only the HasChanged setter raises its change notification.
    /// </summary>
    public bool CanSave => HasChanged && !SelectedWhiteBalanceValue.Item2;

    public double Green
    {
        get => _g;
        set
        {
            if (Set(ref _g, value))
            {
                GPercent = Convert.ToInt32(value * 33.33);
                GUpCmd.RaiseCanExecuteChanged();
                GDownCmd.RaiseCanExecuteChanged();
            }
        }
    }

    public RelayCommand GDownCmd => _gDownCmd ??
                                    (_gDownCmd = new RelayCommand(GDown, GDown_CanExecute));

    public int GPercent
    {
        get => _gPercent;
        set => Set(ref _gPercent, value);
    }

    public RelayCommand GUpCmd => _gUpCmd ?? (_gUpCmd = new RelayCommand(GUp, GUp_CanExecute));

    public bool HasChanged
    {
        get => _hasChanged;
        set
        {
            // CanSave is notified even when HasChanged keeps its value.
            Set(ref _hasChanged, value);
            RaisePropertyChanged(nameof(CanSave));
        }
    }

    public bool IsAddingPreset
    {
        get => _isAddingPreset;
        set => Set(ref _isAddingPreset, value);
    }

    public RelayCommand ModifyWhiteBalancePresetCmd => _modifyWhiteBalancePresetCmd ??
                                                       (_modifyWhiteBalancePresetCmd = new RelayCommand(ModifyWhiteBalance));

    public double Red
    {
        get => _r;
        set
        {
            if (Set(ref _r, value))
            {
                RPercent = Convert.ToInt32(value * 33.33);
                RUpCmd.RaiseCanExecuteChanged();
                RDownCmd.RaiseCanExecuteChanged();
            }
        }
    }

    public RelayCommand RDownCmd => _rDownCmd ??
                                    (_rDownCmd = new RelayCommand(RDown, RDown_CanExecute));

    public int RPercent
    {
        get => _rPercent;
        set => Set(ref _rPercent, value);
    }

    public RelayCommand RUpCmd => _rUpCmd ?? (_rUpCmd = new RelayCommand(RUp, RUp_CanExecute));

    public Tuple<string, bool> SelectedWhiteBalanceValue
    {
        get => _selectedWhiteBalanceValue;
        set
        {
            // NEEDS TO BE IN THIS ORDER
            if (value == null) return;
            // Recorded before Set. Reselecting the current tuple therefore makes the previous
            // value equal the current one, and the early return follows.
            _previouslySelectedWhiteBalanceValue = _selectedWhiteBalanceValue;
            if (!Set(ref _selectedWhiteBalanceValue, value)) return;
            // Listeners are notified before WhiteBalancePresetName is updated.
            _wbUpdated?.Invoke(this, new EventArgs());
            WhiteBalancePresetName = SelectedWhiteBalanceValue.Item1;
        }
    }

    public RelayCommand<int> UpdateBCmd => _updateBCmd ?? (_updateBCmd = new RelayCommand<int>(UpdateB));

    public RelayCommand<int> UpdateGCmd => _updateGCmd ?? (_updateGCmd = new RelayCommand<int>(UpdateG));

    public RelayCommand<int> UpdateRCmd => _updateRCmd ?? (_updateRCmd = new RelayCommand<int>(UpdateR));

    public RelayCommand UpdateWhiteBalancePresetNameCmd => _updateWhiteBalancePresetNameCmd ??
                                                           (_updateWhiteBalancePresetNameCmd = new RelayCommand(UpdateWhiteBalancePresetName));

    public string WhiteBalance
    {
        get => _wb;
        set
        {
            if (value == null) return;
            // DefaultPresetName and "Select" share one stored value, so switching between them is
            // not a change and does not reach UpdateWhiteBalance.
            if (value.Equals(DefaultPresetName)) value = nullTuple.Item1;
            
            if (!Set(ref _wb, value)) return;

            UpdateWhiteBalance(value);
        }
    }

    public RelayCommand<string> WhiteBalanceAutoCmd => _wbAutoCmd ?? (_wbAutoCmd = new RelayCommand<string>(WhiteBalanceAuto));

    public RelayCommand WhiteBalanceCmd => _wbCmd ?? (_wbCmd = new RelayCommand(ApplyWhiteBalance, ApplyWhiteBalance_CanExecute));

    public string WhiteBalancePresetName
    {
        get => _wbText;
        set
        {
            // The default name is ignored, so the text keeps the last real preset name.
            if (value.Equals(DefaultPresetName)) return;
            Set(ref _wbText, value);
        }
    }

    /// <summary>
    /// The preset, range and list collections are readonly fields, so bindings keep the same
    /// instances while their contents change.
    /// </summary>
    public ObservableCollection<string> WhiteBalancePresetRange => _presetsRange;

    public ObservableCollection<string> WhiteBalanceRange => _wbRange;

    public ObservableCollection<Tuple<string, bool>> WhiteBalances => _whiteBalances;

    #endregion
}
