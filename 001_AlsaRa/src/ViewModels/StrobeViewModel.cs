/*
 * Exposes lamp and strobe state for binding, covering lamp on/off and brightness, whether strobe
 * and trigger are enabled, strobe brightness and state, exposure stops, the attached auxiliary
 * device and product state, together with the commands that change them. Every command is created
 * on first read and cached, so all bindings share one instance. The brightness and exposure
 * properties re-query their up and down commands after each real change, so those buttons enable
 * or disable as the value moves. Only the communicator passed to the constructor is stored.
 */
using System;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using SymeBex.Attributes;
using SymeBex.Communicators.Interfaces;
using SymeBex.Enums;
using SymeBex.Extras.Messaging.Interfaces;
using SymeBex.Settings.Interfaces;

/// <summary>
/// Controls the lamp and the strobe.
/// </summary>
public sealed partial class StrobeViewModel : ObservableObject
{
	private readonly ICommunicator communicator;

	private RelayCommand enableStrobeCmd;

	private RelayCommand enableTriggerCmd;

	private int exposureStops;

	private bool isLampOn;

	private bool isStrobeEnabled;

	private bool isTriggerEnabled;

	private RelayCommand<int> lampBrightnessCmd;

	private string productState;

	private RelayCommand<string> sendCmd;

	private int strobeBrightness;

	private RelayCommand<int> strobeBrightnessCmd;

	private StrobeStates strobeState;

	private RelayCommand toggleStrobeCmd;

	private RelayCommand lampBrightnessUpCmd;

	private RelayCommand lampBrightnessDownCmd;

	private RelayCommand strobeBrightnessUpCmd;

	private RelayCommand strobeBrightnessDownCmd;

	private RelayCommand strobeCompDownCmd;

	private RelayCommand strobeCompUpCmd;

	private RelayCommand<int> updateExposureStopsCmd;

	/// <summary>
	/// Starts as an empty string, so readers get empty text, not null, before any value is set.
	/// </summary>
	private string attachedAuxDevice = string.Empty;

	/// <summary>
	/// Lamp brightness starts at 5, while strobe brightness and exposure stops start at 0.
	/// </summary>
	private int lampBrightness = 5;

	/// <summary>
	/// Initializes a new instance of the <see cref="StrobeViewModel"/> class.
	/// </summary>
	public StrobeViewModel(ICommunicator communicator, ISettingsService settings, IDialogService dialogService, IHelpService helpService)
	{
		this.communicator = communicator;
	}

	public string AttachedAuxDevice
	{
		get
		{
			return attachedAuxDevice;
		}
		set
		{
			Set(StringTable.Get(-126130195), ref attachedAuxDevice, value);
		}
	}

	public RelayCommand EnableStrobeCmd
	{
		get
		{
			return enableStrobeCmd ?? (enableStrobeCmd = new RelayCommand(EnableStrobe, false));
		}
	}

	public RelayCommand EnableTriggerCmd
	{
		get
		{
			return enableTriggerCmd ?? (enableTriggerCmd = new RelayCommand(EnableTrigger, false));
		}
	}

	public int ExposureStops
	{
		get
		{
			return exposureStops;
		}
		set
		{
			// Set returns true only when the value really changed, so the compensation commands
			// re-check CanExecute just then; writing 2 when it is already 2 raises nothing.
			if (Set(StringTable.Get(-126130283), ref exposureStops, value))
			{
				StrobeCompDownCmd.RaiseCanExecuteChanged();
				StrobeCompUpCmd.RaiseCanExecuteChanged();
			}
		}
	}

	public bool IsLampOn
	{
		get
		{
			return isLampOn;
		}
		set
		{
			Set(StringTable.Get(-126130247), ref isLampOn, value);
		}
	}

	public bool IsStrobeEnabled
	{
		get
		{
			return isStrobeEnabled;
		}
		set
		{
			Set(StringTable.Get(-126130250), ref isStrobeEnabled, value);
		}
	}

	public bool IsTriggerEnabled
	{
		get
		{
			return isTriggerEnabled;
		}
		set
		{
			Set(StringTable.Get(-126130340), ref isTriggerEnabled, value);
		}
	}

	public int LampBrightness
	{
		get
		{
			return lampBrightness;
		}
		set
		{
			// A change, say from 5 to 6, makes the lamp up and down commands re-check whether they
			// can run.
			if (Set(StringTable.Get(-126130363), ref lampBrightness, value))
			{
				LampBrightnessUpCmd.RaiseCanExecuteChanged();
				LampBrightnessDownCmd.RaiseCanExecuteChanged();
			}
		}
	}

	public RelayCommand<int> LampBrightnessCmd
	{
		get
		{
			// The generic command takes the brightness as its parameter, so a slider or button can
			// pass the level straight to SetLampBrightness.
			return lampBrightnessCmd ?? (lampBrightnessCmd = new RelayCommand<int>(SetLampBrightness, false));
		}
	}

	public RelayCommand LampBrightnessUpCmd
	{
		get
		{
			// Built with a CanExecute delegate so it can be disabled; LampBrightness re-queries it
			// after each change.
			return lampBrightnessUpCmd ?? (lampBrightnessUpCmd = new RelayCommand(LampBrightnessUp, CanLampBrightnessUp, false));
		}
	}

	public RelayCommand LampBrightnessDownCmd
	{
		get
		{
			return lampBrightnessDownCmd ?? (lampBrightnessDownCmd = new RelayCommand(LampBrightnessDown, CanLampBrightnessDown, false));
		}
	}

	public string ProductState
	{
		get
		{
			return productState;
		}
		set
		{
			Set(StringTable.Get(-126130328), ref productState, value);
			if (value == StringTable.Get(-126130403))
			{
				Console.WriteLine();
			}
		}
	}

	public RelayCommand<string> SendCmd
	{
		get
		{
			// Send receives the command text as the parameter supplied by the view.
			return sendCmd ?? (sendCmd = new RelayCommand<string>(Send, false));
		}
	}

	public int StrobeBrightness
	{
		get
		{
			return strobeBrightness;
		}
		set
		{
			// Only a real change re-queries the strobe up and down commands.
			if (Set(StringTable.Get(-126130429), ref strobeBrightness, value))
			{
				StrobeBrightnessUpCmd.RaiseCanExecuteChanged();
				StrobeBrightnessDownCmd.RaiseCanExecuteChanged();
			}
		}
	}

	public RelayCommand<int> UpdateExposureStopsCmd
	{
		get
		{
			return updateExposureStopsCmd ?? (updateExposureStopsCmd = new RelayCommand<int>(UpdateExposureStops, false));
		}
	}

	public RelayCommand<int> StrobeBrightnessCmd
	{
		get
		{
			return strobeBrightnessCmd ?? (strobeBrightnessCmd = new RelayCommand<int>(SetStrobeBrightness, false));
		}
	}

	public RelayCommand StrobeBrightnessUpCmd
	{
		get
		{
			return strobeBrightnessUpCmd ?? (strobeBrightnessUpCmd = new RelayCommand(StrobeBrightnessUp, CanStrobeBrightnessUp, false));
		}
	}

	public RelayCommand StrobeBrightnessDownCmd
	{
		get
		{
			return strobeBrightnessDownCmd ?? (strobeBrightnessDownCmd = new RelayCommand(StrobeBrightnessDown, CanStrobeBrightnessDown, false));
		}
	}

	/// <summary>
	/// The Converter attribute names StrobeStatesViewModel as the converter type for this enum
	/// property.
	/// </summary>
	[Converter(typeof(StrobeStatesViewModel))]
	public StrobeStates StrobeState
	{
		get
		{
			return strobeState;
		}
		set
		{
			Set(StringTable.Get(-126130392), ref strobeState, value);
		}
	}

	public RelayCommand ToggleStrobeCmd
	{
		get
		{
			return toggleStrobeCmd ?? (toggleStrobeCmd = new RelayCommand(ToggleStrobe, false));
		}
	}

	public RelayCommand StrobeCompUpCmd
	{
		get
		{
			return strobeCompUpCmd ?? (strobeCompUpCmd = new RelayCommand(StrobeCompUp, CanStrobeCompUp, false));
		}
	}

	public RelayCommand StrobeCompDownCmd
	{
		get
		{
			return strobeCompDownCmd ?? (strobeCompDownCmd = new RelayCommand(StrobeCompDown, CanStrobeCompDown, false));
		}
	}
}
