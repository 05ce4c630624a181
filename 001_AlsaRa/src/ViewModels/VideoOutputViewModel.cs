using System;
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight.CommandWpf;
using SymeBex.Communicators.DataTypes;
using SymeBex.Communicators.Interfaces;
using SymeBex.Extras.Messaging.Interfaces;
using SymeBex.Interfaces;
using SymeBex.Settings.Interfaces;

/// <summary>
/// Changes the device's video output and shows progress through TimeElapsed against Maximum.
/// </summary>
public sealed class VideoOutputViewModel : GalaSoft.MvvmLight.ObservableObject
{
	private static readonly TimeSpan maximumDuration = TimeSpan.FromSeconds(30);

	private readonly ICommunicator _communicator;
	private readonly IDialogService _dialogService;
	private readonly IDispatcher _dispatcherService;
	
	private bool _isAspectRatioLocked;
	private bool _isChangingResolution;
	private RelayCommand? _lockAspectRatio;

	/// <summary>
	/// Seconds is the seconds component, 30 here. 10 ticks per second gives 300, i.e. 30 s at 100
	/// ms per tick. This holds only for durations under a minute.
	/// </summary>
	private int maximum = 10 * maximumDuration.Seconds;
	private string? _outputFormat;
	private string? _selectedVideoFormat;
	private RelayCommand? _setVideoOutput;
	/// <summary>
	/// DispatcherTimer ticks on the UI thread. It starts disabled and runs only during
	/// SetVideoOutput.
	/// </summary>
	private System.Windows.Threading.DispatcherTimer _timer = new System.Windows.Threading.DispatcherTimer { IsEnabled = false, Interval = TimeSpan.FromMilliseconds(100) };
	private int timeElapsed = 0;
	private RelayCommand? _unlockAspectRatio;
	private string? _videoConverterType;

	/// <summary>
	/// Creates a new <see cref="VideoOutputViewModel"/>.
	/// </summary>
	/// <param name="communicator">The <see cref="ICommunicator"/> to handle communication.</param>
	/// <param name="settingsService">The <see cref="ISettingsService"/> to handle settings.</param>
	/// <param name="dialogService">The <see cref="IDialogService"/> to handle dialogs and popups.</param>
	/// <param name="dispatcherService">The <see cref="IDispatcher"/> to handle UI thread calls.</param>
	public VideoOutputViewModel(ICommunicator communicator, ISettingsService settingsService, IDialogService dialogService, IDispatcher dispatcherService)
	{
		_communicator = communicator;
		_dialogService = dialogService;
		_dispatcherService = dispatcherService;
		// Each tick adds one, so TimeElapsed counts 100 ms steps.
		_timer.Tick += (sender, e) => TimeElapsed += 1;
		
		//Populate available output mode options
		SupportedVideoOutputModes.Add("SameAsInput");
		SupportedVideoOutputModes.Add("SDI");
		SupportedVideoOutputModes.Add("HDMI");
		SupportedVideoOutputModes.Add("SDI3G");
		SupportedVideoOutputModes.Add("SDI4K");
		SupportedVideoOutputModes.Add("DependingOnConfiguration");
	}

	/// <summary>
	/// Gets or sets whether the video aspect ratio should be maintained during a resize operation.
	/// </summary>
	public bool IsAspectRatioLocked
	{
		get => _isAspectRatioLocked;
		set
		{
			// Both commands' CanExecute depend on this flag. They are re-queried only when the
			// value actually changes.
			if (Set(nameof(IsAspectRatioLocked), ref _isAspectRatioLocked, value))
			{
				LockAspectRatioCmd.RaiseCanExecuteChanged();
				UnlockAspectRatioCmd.RaiseCanExecuteChanged();
			}
		}
	}

	/// <summary>
	/// Gets or sets whether the video source is currently being changed.
	/// </summary>
	public bool IsChangingResolution
	{
		get => _isChangingResolution;
		set => Set(nameof(IsChangingResolution), ref _isChangingResolution, value);
	}
	
	/// <summary>
	/// The command that allows the video source aspect ratio to be maintained.
	/// </summary>
	public RelayCommand LockAspectRatioCmd => _lockAspectRatio ??= new RelayCommand(LockAspectRatio, CanLockAspectRatio);

	/// <summary>
	/// Gets the maximum number of timer ticks allowed for an output change.
	/// </summary>
	public int Maximum
	{
		get => maximum;
	}

	/// <summary>
	/// Gets or sets the desired output format of the video source.
	/// </summary>
	public string? OutputFormat
	{
		get => _outputFormat;
		set
		{
			Set(nameof(OutputFormat), ref _outputFormat, value);
			// SelectedVideoFormat is overwritten on every assignment, even when OutputFormat is
			// unchanged.
			SelectedVideoFormat = OutputFormat;
		}
	}
	
	/// <summary>
	/// Gets or sets the video format to be output to.
	/// </summary>
	public string? SelectedVideoFormat
	{
		get => _selectedVideoFormat;
		set => Set(nameof(SelectedVideoFormat), ref _selectedVideoFormat, value);
	}

	/// <summary>
	/// The command that allows the desired output format of the video source to be set.
	/// </summary>
	public RelayCommand SetVideoOutputCmd => _setVideoOutput ??= new RelayCommand(SetVideoOutput);

	/// <summary>
	/// Gets a collection of the supported output formats of the Rayfin.
	/// </summary>
	public ObservableCollection<string> SupportedVideoOutputModes { get; } = new();

	/// <summary>
	/// Gets an integer representing the amount of tiem elapsed between the last operation performed.
	/// </summary>
	public int TimeElapsed
	{
		get => timeElapsed;
		set => Set(nameof(TimeElapsed) , ref timeElapsed , value);
	}

	/// <summary>
	/// The command that allows the video source aspect ratio to be locked.
	/// </summary>
	public RelayCommand UnlockAspectRatioCmd => _unlockAspectRatio ??= new RelayCommand(UnlockAspectRatio, CanUnlockAspectRatio);
	
	/// <summary>
	/// Gets or sets the converter  to be used when outputting the video source.
	/// </summary>
	public string VideoConverterType
	{
		// An unset converter reads as an empty string, never null.
		get => _videoConverterType ?? string.Empty;
		set => Set(nameof(VideoConverterType), ref _videoConverterType, value);
	}

	private async void LockAspectRatio()
	{
		await _communicator.SendAsync(nameof(Rayfin) + "." + Rayfin.LOCK_CAPTURE_AR);
	}

	private bool CanLockAspectRatio()
	{
		return !IsAspectRatioLocked;
	}

	private async void UnlockAspectRatio()
	{
		await _communicator.SendAsync(nameof(Rayfin) + "." + Rayfin.UNLOCK_CAPTURE_AR);
	}

	private bool CanUnlockAspectRatio()
	{
		return IsAspectRatioLocked;
	}

	private async void SetVideoOutput()
	{
		IsChangingResolution = true;

		// Captured before unlocking, so the restore decision rests on the state at the start.
		bool isAspectRatioLocked = IsAspectRatioLocked;
		if (isAspectRatioLocked)
		{
			// Execute does not await the unlock send.
			UnlockAspectRatioCmd.Execute(null);
		}

		// Progress restarts at 0 at 100 ms per tick for each change.
		_timer.Interval = TimeSpan.FromMilliseconds(100);
		TimeElapsed = 0;

		_timer.Start();
		try
		{
			// Two commands in one string separated by ';', e.g.
			// "Rayfin.<converter>;Rayfin.Video:SetOutputSignalType SDI".
			await _communicator.SendAsync("Rayfin." + VideoConverterType + ";Rayfin.Video:SetOutputSignalType " + SelectedVideoFormat);
		}
		catch (Exception)
		{
			// On failure only a dialog is shown. The timer stops and the lock is restored either
			// way.
			_dialogService.Show("Unable to change the video output.", "Video Output");
		}
		_timer.Stop();

		if (isAspectRatioLocked)
		{
			LockAspectRatio();
		}

		// Cleared last, after the lock is restored on both paths.
		IsChangingResolution = false;
	}
}
