/*
 * Tracks whether a communicator is connected and holds an address marked Savable, with connect and
 * disconnect commands created on first use. The constructor subscribes to the communicator's
 * IsConnectedChanged event, so later connection changes reach this view model without polling.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using SymeBex.Communicators.Interfaces;
using SymeBex.Settings;
using SymeBex.Settings.Interfaces;

/// <summary>
/// Connects and disconnects a communicator.
/// </summary>
public sealed partial class CommunicatorConnectionViewModel : ObservableObject
{
	private readonly ICommunicator communicator;

	private string address;

	private RelayCommand connectCmd;

	private RelayCommand disconnectCmd;

	private bool isConnected;

	/// <summary>
	/// Initializes a new instance of the <see cref="CommunicatorConnectionViewModel"/> class.
	/// </summary>
	public CommunicatorConnectionViewModel(ISettingsService settings, ICommunicator communicator)
	{
		this.communicator = communicator;
		// The communicator holds a reference to this handler from here on, which keeps this view
		// model alive as long as the communicator is.
		communicator.IsConnectedChanged += OnIsConnectedChanged;
	}

	[Savable]
	public string Address
	{
		get
		{
			return address;
		}
		set
		{
			Set(StringTable.Get(-126150794), ref address, value);
		}
	}

	public RelayCommand ConnectCmd
	{
		get
		{
			// Built with a CanExecute delegate so the button can be disabled when connecting is
			// not allowed.
			return connectCmd ?? (connectCmd = new RelayCommand(Connect, CanConnect, false));
		}
	}

	public RelayCommand DisconnectCmd
	{
		get
		{
			return disconnectCmd ?? (disconnectCmd = new RelayCommand(Disconnect, CanDisconnect, false));
		}
	}

	public bool IsConnected
	{
		get
		{
			return isConnected;
		}
		set
		{
			Set(StringTable.Get(-126152015), ref isConnected, value);
		}
	}
}
