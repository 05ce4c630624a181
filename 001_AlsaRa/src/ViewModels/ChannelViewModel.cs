/*
 * Exposes a channel's id, on/off state and faulted flag for binding, plus commands to turn it on
 * and off. Each command is built on first read and then cached, and both commands re-check whether
 * they can run whenever IsOn really changes.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using SymeBex.Communicators.Interfaces;
using SymeBex.Settings.Interfaces;

/// <summary>
/// A channel that can be switched on and off.
/// </summary>
public sealed partial class ChannelViewModel : ObservableObject
{
	private readonly ICommunicator communicator;

	private bool isFaulted;

	private bool isOn;

	private RelayCommand offCmd;

	private RelayCommand onCmd;

	private readonly string id;

	/// <summary>
	/// Initializes a new instance of the <see cref="ChannelViewModel"/> class.
	/// </summary>
	public ChannelViewModel(ISettingsService settings, ICommunicator communicator, string id, bool option = false)
	{
		this.communicator = communicator;
		this.id = id;
	}

	public string Id
	{
		get
		{
			return id;
		}
	}

	public bool IsFaulted
	{
		get
		{
			return isFaulted;
		}
		set
		{
			Set(StringTable.Get(-126150493), ref isFaulted, value);
		}
	}

	public bool IsOn
	{
		get
		{
			return isOn;
		}
		set
		{
			// Set returns false when the value is unchanged, so the two commands are only
			// re-queried after a real change, not on every write.
			if (!Set(StringTable.Get(-126150573), ref isOn, value))
			{
				return;
			}

			OnCmd.RaiseCanExecuteChanged();
			OffCmd.RaiseCanExecuteChanged();
		}
	}

	public RelayCommand OffCmd
	{
		get
		{
			// Created lazily so every binding gets the same instance; the final false keeps only
			// weak references to the handlers.
			return offCmd ?? (offCmd = new RelayCommand(TurnOff, CanTurnOff, false));
		}
	}

	public RelayCommand OnCmd
	{
		get
		{
			return onCmd ?? (onCmd = new RelayCommand(TurnOn, CanTurnOn, false));
		}
	}
}
