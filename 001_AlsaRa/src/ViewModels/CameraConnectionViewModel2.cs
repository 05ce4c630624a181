using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using SymeBex;
using SymeBex.Communicators.Interfaces;
using SymeBex.Communicators.Serial;
using SymeBex.Extras.Communicators;
using SymeBex.Extras.Messaging.Interfaces;
using SymeBex.Models;
using SymeBex.Settings.Interfaces;

public sealed partial class CameraConnectionViewModel2 : ObservableObject
{
    readonly ICommunicator mCommunicator;
    RelayCommand<CommunicatorAddress>? mConnectToCommCommand;
    PrecisionTimer mIdleTimer;

    bool? mIsConnected = false;

    TimeSpan mLastMessage;
    bool mIsProbing;
    RelayCommand? mSearchForCameraCommand;

    EventHandler<IEnumerable<Tuple<SerialAddress, string>>>? RayfinComPortUpdate;

    public CameraConnectionViewModel2(object model,
                            ICommunicator? comm,
                            ISettingsService settingsService,
                            IDialogService? dialogService,
                            IHelpService? helpService,
                            string dockingKey)
    {
        mCommunicator = comm;
        // Not awaited. The mIsProbing flag keeps this run from overlapping with later calls from
        // the timer or connection events. The communicator must not be null here.
        UpdateComPortList();

        // The probe repeats every second, but each call does nothing while the main communicator
        // is connected or a probe is running.
        IdleTimer = new PrecisionTimer(TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(1));
        LastMessage = TimeSpan.Zero;

        IdleTimer.Tick += UpdateComPortList;
        comm.IsConnectedChanged += UpdateComPortList;
    }

    public RelayCommand<CommunicatorAddress>? ConnectToCommCommand
    {
        get
        {
            return mConnectToCommCommand ?? (mConnectToCommCommand = new RelayCommand<CommunicatorAddress>(ConnectToComm));
        }
    }

    public PrecisionTimer IdleTimer
    {
        get => mIdleTimer;
        set => Set(nameof(IdleTimer), ref mIdleTimer, value);
    }

    public bool? IsConnected
    {
        get => mIsConnected;
        private set => Set(nameof(IsConnected), ref mIsConnected, value);
    }

    public TimeSpan LastMessage
    {
        get => mLastMessage;
        set => Set(nameof(LastMessage), ref mLastMessage, value);
    }

    public System.Collections.ObjectModel.ObservableCollection<Tuple<SerialAddress, string>> RayfinComPorts { get; } = new System.Collections.ObjectModel.ObservableCollection<System.Tuple<SerialAddress, string>>();

    public RelayCommand? SearchForCameraCommand
    {
        get
        {
            return mSearchForCameraCommand ?? (mSearchForCameraCommand = new RelayCommand(SearchForRayfin));
        }
    }

    private async void UpdateComPortList(object? sender, bool isConnected)
    {
        // The state is mirrored before probing, since probing is skipped while connected.
        IsConnected = mCommunicator.IsConnected;
        await UpdateComPortList();
    }

    private async Task DisconnectCommunicatorAsync(ICommunicator comm)
    {
        comm.DataReceived -= OnDataReceived;
        await comm.DisconnectAsync();
    }

    private async Task ConnectCommunicatorAsync(ICommunicator comm)
    {
        // The handler is attached before connecting, so the first reply is not missed.
        comm.DataReceived += OnDataReceived;
        await comm.ConnectAsync();
    }

    private async Task UpdateComPortList()
    {
        // The flag is checked and set before the first await, so calls that come in during the
        // awaits below return at once.
        if (!mCommunicator.IsConnected && !mIsProbing)
        {
            mIsProbing = true;
            // The list is rebuilt on each probe. Ports come back only as they answer.
            RayfinComPorts.Clear();
            // ToList takes a snapshot, so changes to the library during the awaits do not affect
            // the loop.
            foreach (ICommunicator comm in SerialLibrary.Instance.AvailableSerial.ToList())
            {
                // Only this serial type is probed, and only when not already connected. Each port
                // is tried at every rate in BaudRates.
                if (comm is SoldeNiaObservableSerial subC && !subC.IsConnected)
                {
                    foreach (int rate in SerialLibrary.BaudRates)
                    {
                        subC.BaudRate = rate;
                        try
                        {
                            await ConnectCommunicatorAsync(subC);
                            // The command only provokes a reply. Data received in the next 100 ms
                            // adds the port through OnDataReceived.
                            await subC.SendAsync("exec /bin/clear");
                            await Task.Delay(100);
                        }
                        finally
                        {
                            // The port is released even when the send throws.
                            await DisconnectCommunicatorAsync(subC);
                        }
                    }
                }
            }

            mIsProbing = false;
            // Listeners get the live collection, not a copy.
            RayfinComPortUpdate?.Invoke(this, RayfinComPorts);
        }
    }
}
