/*
 * Shows and changes the settings of the device on one port of a communicator: baud rate, device,
 * standard and product serial number, each a bindable property, with commands for changes, refresh
 * and clear. If the communicator is already connected, the constructor sends the initial queries
 * at once; otherwise it waits for IsConnectedChanged. OnDeviceChanged formats a command from the
 * port and chosen device, and for two particular device values sends one extra command before it
 * and another one second after.
 */
using System;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using SymeBex.Communicators.DataTypes;
using SymeBex.Communicators.Interfaces;

/// <summary>
/// Settings of the device attached to a port.
/// </summary>
public sealed partial class DeviceSettingsViewModel : ObservableObject
{
	private readonly ICommunicator communicator;

	private readonly int port;

	private int baud;

	private RelayCommand baudRateChangedCmd;

	private RelayCommand clearDeviceCmd;

	private string device;

	private RelayCommand deviceChangedCmd;

	private string productSerialNumber;

	private RelayCommand refreshCmd;

	private string standard;

	private RelayCommand standardChangedCmd;

	/// <summary>
	/// Initializes a new instance of the <see cref="DeviceSettingsViewModel"/> class.
	/// </summary>
	public DeviceSettingsViewModel(ICommunicator communicator, int port)
	{
		this.communicator = communicator;
		this.port = port;
		// Querying right away covers a connection that opened before this view model existed,
		// since no IsConnectedChanged event would arrive for it.
		if (communicator.IsConnected)
		{
			SendInitCommands();
		}

		communicator.IsConnectedChanged += OnIsConnectedChanged;
	}

	public int Baud
	{
		get
		{
			return baud;
		}
		set
		{
			Set(StringTable.Get(-126149543), ref baud, value);
		}
	}

	public int Port
	{
		get
		{
			return port;
		}
	}

	public RelayCommand BaudRateChangedCmd
	{
		get
		{
			return baudRateChangedCmd ?? (baudRateChangedCmd = new RelayCommand(OnBaudRateChanged, false));
		}
	}

	public RelayCommand ClearDeviceCmd
	{
		get
		{
			return clearDeviceCmd ?? (clearDeviceCmd = new RelayCommand(ClearDevice, false));
		}
	}

	public string Device
	{
		get
		{
			return device;
		}
		set
		{
			Set(StringTable.Get(-126149399), ref device, value);
		}
	}

	public RelayCommand DeviceChangedCmd
	{
		get
		{
			return deviceChangedCmd ?? (deviceChangedCmd = new RelayCommand(OnDeviceChanged, false));
		}
	}

	public string ProductSerialNumber
	{
		get
		{
			return productSerialNumber;
		}
		set
		{
			Set(StringTable.Get(-126149441), ref productSerialNumber, value);
		}
	}

	public RelayCommand RefreshCmd
	{
		get
		{
			return refreshCmd ?? (refreshCmd = new RelayCommand(Refresh, false));
		}
	}

	public string Standard
	{
		get
		{
			return standard;
		}
		set
		{
			Set(StringTable.Get(-126149550), ref standard, value);
		}
	}

	public RelayCommand StandardChangedCmd
	{
		get
		{
			return standardChangedCmd ?? (standardChangedCmd = new RelayCommand(OnStandardChanged, false));
		}
	}

	/// <summary>
	/// Sends the selected device to the port.
	/// </summary>
	private async void OnDeviceChanged()
	{
		Console.WriteLine(StringTable.Get(-126148761) + Device);
		if (Device == StringTable.Get(-126148862) || Device == StringTable.Get(-126148812))
		{
			communicator?.SendAsync(StringTable.Get(-126149422));
		}

		// The format gets the same string used as the Device property name, then the port number,
		// then the chosen device, in that order.
		communicator?.SendAsync(string.Format(StringTable.Get(-126149433), StringTable.Get(-126149399), port, Device));
		if (Device == StringTable.Get(-126148862) || Device == StringTable.Get(-126148812))
		{
			// The one-second pause does not block the caller because the method is async void; the
			// sends before it are not awaited, so the delay counts from when they started.
			await Task.Delay(1000);
			communicator?.SendAsync(StringTable.Get(-126149404));
		}
	}

	/// <summary>
	/// Asks the device for its settings.
	/// </summary>
	private async void SendInitCommands()
	{
		// The two queries are awaited in turn, so the port query always goes out before the serial
		// number query.
		await communicator.SendAsync(StringTable.Get(-126149492) + port);
		await communicator.SendAsync(StringTable.Get(-126149441));
	}
}
