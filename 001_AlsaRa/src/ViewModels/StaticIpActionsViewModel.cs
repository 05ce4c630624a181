/*
 * Exposes the communicator and a dialog service to a view, along with two lazily created commands
 * that run AssignStaticIP and RemoveStaticIP.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using SymeBex.Communicators.Interfaces;
using SymeBex.Extras.Messaging;
using SymeBex.Extras.Messaging.Interfaces;
using SymeBex.Settings;
using SymeBex.Settings.Interfaces;

public sealed partial class StaticIpActionsViewModel : ObservableObject
{
    private readonly IDialogService _dialog;
    private RelayCommand<string> _assignStaticIPCmd;
    private RelayCommand _removeStaticIPCmd;

    public StaticIpActionsViewModel(ICommunicator communicator, ISettingsService settingsService, IDialogService dialogService, IHelpService helpService)
    {
        Communicator = communicator;
        _dialog = dialogService;
    }

    /// <summary>
    /// Built on first read and cached, so every binding gets the same command instance. The string
    /// argument comes from the binding's command parameter.
    /// </summary>
    public RelayCommand<string> AssignStaticIPCmd => _assignStaticIPCmd ?? (_assignStaticIPCmd = new RelayCommand<string>(AssignStaticIP));

    public ICommunicator Communicator { get; }

    /// <summary>
    /// Built once on first read and reused afterwards, like AssignStaticIPCmd.
    /// </summary>
    public RelayCommand RemoveStaticIPCmd => _removeStaticIPCmd ?? (_removeStaticIPCmd = new RelayCommand(RemoveStaticIP));
}
