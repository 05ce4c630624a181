/*
 * Queries the device for one pin's two output modes. The query runs whenever the communicator
 * reports a connection change, once at construction if a connection already exists, and again two
 * seconds after the selection-changed command runs. Each query is built from SelectedPin, so the
 * pin must be set before any query starts. HighCommand and LowCommand are bindable strings.
 */
using System;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using SymeBex.Communicators.AdvancedCommunication;
using SymeBex.Communicators.Interfaces;

public sealed partial class PinSettingsViewModel : ObservableObject
{
    private readonly ICommunicator _communicator;
    private string _highCommand;
    private string _lowCommand;
    private RelayCommand _saveCmd;
    private byte _selectedPin;
    private RelayCommand _selectionChangedCmd;

    public PinSettingsViewModel(ICommunicator communicator, SymeBex.Settings.Interfaces.ISettingsService settingsService,
        SymeBex.Extras.Messaging.Interfaces.IDialogService dialogService, SymeBex.Extras.Messaging.Interfaces.IHelpService helpService, byte pin)
    {
        _communicator = communicator;
        _communicator.IsConnectedChanged += Connected;
        // The pin is assigned before the possible immediate query on the next line, because
        // Connected builds its query text from SelectedPin.
        SelectedPin = pin;
        if (_communicator.IsConnected) Connected();
    }

    public string HighCommand
    {
        get => _highCommand;
        set => Set(ref _highCommand, value);
    }

    public string LowCommand
    {
        get => _lowCommand;
        set => Set(ref _lowCommand, value);
    }

    public RelayCommand SaveCmd => _saveCmd ?? (_saveCmd = new RelayCommand(Save));

    public byte SelectedPin
    {
        get => _selectedPin;
        set => Set(ref _selectedPin, value);
    }

    public RelayCommand SelectionChangedCmd =>
        _selectionChangedCmd ?? (_selectionChangedCmd = new RelayCommand(SelectionChanged));

    private async void Connected()
    {
        // The int suffix is appended as text, so pin 3 sends "#OUTPUT3:MODE:1" and then
        // "#OUTPUT3:MODE:2", the second only after the first send completes.
        var queryCmd = $"#OUTPUT{SelectedPin}:MODE:";
        await _communicator.SendAsync(queryCmd + 1);
        await _communicator.SendAsync(queryCmd + 2);
    }

    private async void SelectionChanged()
    {
        // Waits two seconds, then reissues both queries for whatever SelectedPin holds at that
        // moment.
        await Task.Delay(TimeSpan.FromSeconds(2));
        Connected();
    }
}
