/*
 * Holds the bindable expansion-port type, starting as "Unknown", and a refresh command bound to
 * Refresh; of the constructor arguments only the communicator is stored.
 */
using SymeBex.Communicators.DataTypes;
using SymeBex.Communicators.Interfaces;
using SymeBex.Enums;
using GalaSoft.MvvmLight.CommandWpf;
using AlsaRa.Models;

public sealed partial class ExpansionPortViewModel : GalaSoft.MvvmLight.ObservableObject
{
    #region Private Readonly Variables
    private readonly ICommunicator _communicator;
    #endregion

    #region Private Fields
    private string _connectedType = "Unknown";
    private RelayCommand? _refreshCmd;
    #endregion

    #region Constructors
    public ExpansionPortViewModel(SymeBex.Settings.Interfaces.ISettingsService settingsService, ICommunicator communicator,
                                  string folderName = "", bool usingControl = false)
    {
        _communicator = communicator;
    }
    #endregion

    #region Properties
    /// <summary>
    /// Set raises PropertyChanged only when the type string changes.
    /// </summary>
    public string ExpansionPortType { get => _connectedType; set => Set(nameof(ExpansionPortType), ref _connectedType, value); }
    /// <summary>
    /// Created on first read and reused; false is MvvmLight's keepTargetAlive, so the command keeps
    /// only a weak reference to Refresh's target.
    /// </summary>
    public RelayCommand RefreshCmd => _refreshCmd ??= new RelayCommand(Refresh, false);

    #endregion
}
