/*
 * Backs a panel that opens a TCP link to a camera on port 8888. IsConnected has three states:
 * false means idle, null means an attempt is running, and true means connected. The command
 * predicates and the saved settings both depend on it. Typed text is used directly as an IPv4
 * address or else resolved as a host name, then handed to the communicator. The communicator's
 * IsConnectedChanged event keeps the property in step.
 */
using SymeBex.Extras.Command;
using SymeBex.Extras.Communicators;
using SymeBex.Extras.IOC;
using SymeBex.Extras.Messaging.Interfaces;
using SymeBex.Models;
using SymeBex.Settings;
using SymeBex.Settings.Interfaces;
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows;

namespace SymeBex.Extras.ViewModels
{
    public class TCPClientVM : SoldeNiaBaseVM
	{
		private const int Port = 8888;
		private readonly SymeBex.Communicators.Interfaces.ICommunicator communicator;

		private RelayCommand connectCmd;
		private RelayCommand<EthernetAddress> connectToCameraCmd;
		private RelayCommand disconnectCmd;
		private string ipAddress = "IP";
		private bool? isConnected = false;

		public TCPClientVM(SoldeNiaObservableTCPClient communicator, ISettingsService settings, IDialogService dialog, IHelpService help) :
			base(settings, string.Empty, dialog, help, false)
		{
			this.communicator = communicator;

			communicator.IsConnectedChanged += (s, e) => IsConnected = e;
		}

		public event EventHandler<bool> IsConnectedChanged;

		public RelayCommand ConnectCmd
		{
			// Enabled only when IsConnected is exactly false, so the command stays disabled while
			// an attempt (null) runs.
			get { return connectCmd ?? (connectCmd = new RelayCommand(Connect, () => IsConnected == false)); }
		}

		public RelayCommand<EthernetAddress> ConnectToCameraCmd
		{
			get { return connectToCameraCmd ?? (connectToCameraCmd = new RelayCommand<EthernetAddress>((a) => Connect(a), (a) => IsConnected == false)); }
		}

		public RelayCommand DisconnectCmd
		{
			get { return disconnectCmd ?? (disconnectCmd = new RelayCommand(Disconnect, () => IsConnected ?? false)); }
		}

		[Savable]
		public string IPAddress
		{
			get { return ipAddress; }
			set { Set(nameof(IPAddress), ref ipAddress, value); }
		}

		[Savable]
		public bool? IsConnected
		{
			get { return isConnected; }
			private set
			{
				if (Set(nameof(IsConnected), ref isConnected, value))
				{
					// Raised only when the value actually changes, and null is reported as false.
					IsConnectedChanged?.Invoke(this, value ?? false);
				}
			}
		}

		public override void LoadSettings()
		{
			LoadSettingsAsync();
		}

		public override async Task LoadSettingsAsync()
		{
			var ip = string.Empty;
			var connect = false;

			if (this.settingsService.TryLoad(nameof(IPAddress), ref ip))
			{
				IPAddress = ip;
			}

			if (this.settingsService.TryLoad(nameof(IsConnected), ref connect))
			{
				// A saved true state together with a saved address reconnects automatically on
				// load.
				if (connect && !string.IsNullOrEmpty(IPAddress))
				{
					Connect();
				}
			}
		}

		private async void Connect()
		{
			if (IPAddress.Contains(".") && System.Net.IPAddress.TryParse(IPAddress, out System.Net.IPAddress address))
			{
				Connect(new EthernetAddress(address, Port));
			}
			else
			{
				try
				{
					IsConnected = null;

					// A bare suffix gets the prefix, so "42" is resolved as "SoldeNiaRayfin42".
					// The comparison lowercases the text first, so any casing of an existing
					// prefix is accepted.
					if (!IPAddress.ToLower().StartsWith("soldeniarayfin", StringComparison.CurrentCulture))
					{
						IPAddress = "SoldeNiaRayfin" + IPAddress;
					}

					var hostEntry = await Dns.GetHostEntryAsync(IPAddress);

					Connect(new EthernetAddress(hostEntry.AddressList.First(), Port));
				}
				catch
				{
					Dialog.Show($"{IPAddress} is invalid", "SoldeNia", MessageBoxButton.OK);
					IsConnected = false;
				}
			}
		}

		private async void Connect(EthernetAddress address)
		{
			if (address == null)
				return;

			// Only true blocks here. The host-name path has already set null, which passes this
			// guard.
			if (IsConnected ?? false)
			{
				Dialog.Show("Connection already in progress, please wait.", "SoldeNia", MessageBoxButton.OK);
				return;
			}

			IsConnected = null;
			IPAddress = address.Address.ToString();

			if (communicator == null)
			{
				IsConnected = false;
			}
			else
			{
				IsConnected = await communicator?.ConnectAsync(address);
			}

			// The negation is lifted, so a null result is treated as false and shows no dialog;
			// only a false result shows one.
			if (!IsConnected ?? false)
			{
				Dialog.Show($"Could not connect to {IPAddress} @ {Port}", "SoldeNia", MessageBoxButton.OK);
				IsConnected = false;
			}
		}

		private void Disconnect()
		{
			communicator.DisconnectAsync();
		}
	}
}
