/*
 * Holds a bindable IP address string and subscribes to the communicator's connection changes.
 * CommunicatorViewModel exposes the communicator it is given and a ShowCommunicator flag that is
 * marked Savable.
 */
using System;
using GalaSoft.MvvmLight;
using SymeBex.Communicators.Interfaces;
using SymeBex.Extras.Messaging;
using SymeBex.Extras.Messaging.Interfaces;
using SymeBex.Settings;
using SymeBex.Settings.Interfaces;

public sealed partial class StaticIpViewModel : ObservableObject
{
    private readonly ICommunicator _communicator;
    private string _ipAddress;

    public StaticIpViewModel(ICommunicator comm)
    {
        _communicator = comm;
        // Subscribed at construction, so IsConnectedChanged runs on every connection change for as
        // long as the communicator holds this handler.
        _communicator.IsConnectedChanged += IsConnectedChanged;
    }

    public string IPAddress
    {
        get => _ipAddress;
        // MvvmLight's Set raises PropertyChanged only when the new string differs from the stored
        // one.
        set => Set(ref _ipAddress, value);
    }
}

public sealed class CommunicatorViewModel : ObservableObject
{
    private bool _showCommunicator;

    public CommunicatorViewModel(ISettingsService settings, IDialogService dialogService, IHelpService helpService, 
        Action<EventHandler> pullDownEvent, ICommunicator communicator, int minHeight = 0, int minWidth = 0, 
        string helpFileName = "")
    {
        // Of all the constructor arguments, only the communicator is stored.
        Communicator = communicator;
    }

    public ICommunicator Communicator { get; }

    /// <summary>
    /// Marked with the settings library's Savable attribute. The setter notifies only when the
    /// value actually flips.
    /// </summary>
    [Savable]
    public bool ShowCommunicator
    {
        get => _showCommunicator;
        set => Set(ref _showCommunicator, value);
    }
}
