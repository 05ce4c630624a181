/*
 * Offers the camera's maintenance actions, which are clearing settings, rebooting, restarting the
 * file share or stream and reviewing media, as commands created on first use, and holds the
 * camera's IP address for binding. It keeps the selectable communicator and dialog service it is
 * given and subscribes to the communicator's IsConnectedChanged event in the constructor. Through
 * the Notify event it implements INotifier, so it can pass messages meant for the user to whoever
 * listens.
 */
using System;
using System.Net;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using AlsaRa.Models;
using SymeBex.Extras.Messaging.Interfaces;
using SymeBex.Messaging.Interfaces;
using SymeBex.Messaging.Models;
using SymeBex.Settings;
using SymeBex.Settings.Interfaces;

/// <summary>
/// Provides the maintenance commands of the camera.
/// </summary>
public sealed partial class RayfinMaintenanceViewModel : ObservableObject, INotifier
{
	/// <summary>
	/// The dialog service.
	/// </summary>
	private readonly IDialogService dialogService;

	private RelayCommand clearSettingsCmd;

	private IPAddress ipAddress;

	private RelayCommand rebootRayfinCmd;

	private RelayCommand restartFileshareCmd;

	private RelayCommand restartStreamCmd;

	private RelayCommand reviewMediaCmd;

	/// <summary>
	/// The communicator of the camera.
	/// </summary>
	private readonly SelectableCommunicator communicator;

	/// <summary>
	/// Initializes a new instance of the <see cref="RayfinMaintenanceViewModel"/> class.
	/// </summary>
	public RayfinMaintenanceViewModel(SelectableCommunicator communicator, ISettingsService settings, IDialogService dialogService, IHelpService helpService)
	{
		this.communicator = communicator;
		this.dialogService = dialogService;
		// A document object is built and opened with the same string as the first argument of both
		// calls; the object itself is not stored in any field.
		new SubCXDoc(StringTable.Get(-126131552), false).Open(StringTable.Get(-126131552), false);
		// The event is reached through the Communicator property, which returns the field assigned
		// just above, so that assignment must come first.
		Communicator.IsConnectedChanged += OnIsConnectedChanged;
	}

	/// <summary>
	/// Raised to notify the user.
	/// </summary>
	public event EventHandler<NotifyEventArgs> Notify;

	public RelayCommand ClearSettingsCmd
	{
		get
		{
			return clearSettingsCmd ?? (clearSettingsCmd = new RelayCommand(ClearSettings, false));
		}
	}

	public SelectableCommunicator Communicator
	{
		get
		{
			return communicator;
		}
	}

	public IPAddress IPAddress
	{
		get
		{
			return ipAddress;
		}
		set
		{
			// Set raises PropertyChanged only when the new address differs from the stored one.
			Set(StringTable.Get(-126150597), ref ipAddress, value);
		}
	}

	public RelayCommand RebootRayfinCmd
	{
		get
		{
			return rebootRayfinCmd ?? (rebootRayfinCmd = new RelayCommand(RebootRayfin, false));
		}
	}

	public RelayCommand RestartFileshareCmd
	{
		get
		{
			return restartFileshareCmd ?? (restartFileshareCmd = new RelayCommand(RestartFileshare, false));
		}
	}

	public RelayCommand RestartStreamCmd
	{
		get
		{
			return restartStreamCmd ?? (restartStreamCmd = new RelayCommand(RestartStream, false));
		}
	}

	public RelayCommand ReviewMediaCmd
	{
		get
		{
			return reviewMediaCmd ?? (reviewMediaCmd = new RelayCommand(ReviewMedia, false));
		}
	}
}
