using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using GalaSoft.MvvmLight.CommandWpf;
using SoldeNia.Standard.Extensions;
using SymeBex.Communicators.DataTypes;
using SymeBex.Communicators.Interfaces;
using SymeBex.Extras.Messaging.Interfaces;
using SymeBex.Interfaces;
using SymeBex.Settings.Interfaces;
using Views;

public sealed partial class ScriptViewModel : GalaSoft.MvvmLight.ObservableObject
{
	private readonly ICommunicator _communicator;
	private readonly IDialogService _dialogService;
	private readonly IDispatcher _dispatcherService;
	private AddEntryView _codeWindow;
	private readonly ObservableCollection<string> _executingScript = new();

	private RelayCommand? _cancelScriptCmd;

	private RelayCommand? _loadScriptCmd;

	private RelayCommand? _openApiViewCmd;

	private RelayCommand? _refreshListCmd;

	private RelayCommand? _saveScriptCmd;
	private RelayCommand? _executeScriptCmd;
	private RelayCommand? _openScriptWindowCmd;
	private RelayCommand<string>? _createScriptCmd;
	private RelayCommand<string>? _deleteScriptCmd;
	private RelayCommand<bool>? _setExecuteOnStartCmd;
	
	private string _executeOnStartScript = string.Empty;
	private string _script = string.Empty;
	private string _selectedScript = string.Empty;
	private bool executeOnStart;
	private bool _isConcurrent;
	private bool _isEditable;
	private bool _isPoweringDown;
	private bool _isRebooting;
	private bool _isRunning;
	private bool _selectedIsExecuteOnStart;
	private string? _loadedScript;
	private RelayCommand<bool>? _setEditorEnabledCmd;
	private RelayCommand? _cancelWhenCmd;
	private int _executionIndex;
	private RelayCommand? _cancelConcurrentCmd;
	private EventHandler? _scriptFinishedHandler;
	private EventHandler? _scriptLoadedHandler;
	private readonly SemaphoreSlim _loadGate = new(1, 1);
	private EventHandler<bool>? _runScriptHandler;
	private int _conditionCount;

	/// <summary>
	/// Creates a new <see cref="ScriptViewModel"/>.
	/// </summary>
	/// <param name="communicator">The <see cref="ICommunicator"/> to handle communication.</param>
	/// <param name="settingsService">The <see cref="ISettingsService"/> to handle settings.</param>
	/// <param name="dialogService">The <see cref="IDialogService"/> to handle dialogs and popups.</param>
	public ScriptViewModel(ICommunicator communicator, ISettingsService settingsService, IDialogService dialogService, IDispatcher dispatcherService)
	{
		_dispatcherService = dispatcherService;

		_dialogService = dialogService;
		_communicator = communicator;
		if (_communicator.IsConnected)
		{
			InitScriptsAsync();
		}
		_communicator.IsConnectedChanged += OnConnectionChanged;
		communicator.DataReceived += OnDataReceived;

		_codeWindow = new();
		_codeWindow.DataContext = this;
		// Scripts is its own lock object, matching every lock (Scripts) below. WPF binding can
		// then read the list while handler threads change it.
		BindingOperations.EnableCollectionSynchronization(Scripts, Scripts);

		// This hook reloads the editor whenever IsScriptRunning turns false.
		PropertyChanged += OnPropertyChanged;
	}

	private async void InitScriptsAsync()
	{
		// Nothing waits for replies here. The fixed two-second pauses separate the steps.
		await _communicator.SendAsync("<<<ScriptingSetLogging DISABLE;ScriptingSetLogging ENABLE>>>");
		await Task.Delay(TimeSpan.FromSeconds(2));
		IsScriptRunning = false;
		await _communicator.SendAsync("<<<DeleteScript KSS.SCRIPT;DeleteScript ksQuickInit.SCRIPT>>>");
		await Task.Delay(TimeSpan.FromSeconds(2));
		LoadScripts();
	}

	/// <summary>
	/// The command that allows the current running script to be interrupted.
	/// </summary>
	public RelayCommand CancelConcurrentCmd => _cancelConcurrentCmd ??= new(CancelConcurrent);

	/// <summary>
	/// The command that allows the current running script to be canceled.
	/// </summary>
	public RelayCommand CancelScriptCmd => _cancelScriptCmd ??= new(CancelScript , CanCancelScript);

	/// <summary>
	/// The command that allows sleeps until the decremented counter hits <c>SKIP</c>.
	/// </summary>
	public RelayCommand CancelWhenCmd => _cancelWhenCmd ??= new(CancelWhen);

	/// <summary>
	/// The command that allows a new script to be created.
	/// </summary>
	public RelayCommand<string> CreateScriptCmd => _createScriptCmd ??= new(CreateScript);

	/// <summary>
	/// The command that allows the selected script to be deleted.
	/// </summary>
	public RelayCommand<string> DeleteScriptCmd => _deleteScriptCmd ??= new(DeleteScript , CanDeleteScript);

	/// <summary>
	/// Gets or sets whether the current script is <c>ExecuteOnStart</c>.
	/// </summary>
	public bool ExecuteOnStart
	{
		get => executeOnStart;
		set => Set(nameof(ExecuteOnStart) , ref executeOnStart , value);
	}

	/// <summary>
	/// Gets or sets the path to the <c>ExecuteOnStart</c> script.
	/// </summary>
	public string ExecuteOnStartScript
	{
		get => _executeOnStartScript;
		set
		{
			if (Set(nameof(ExecuteOnStartScript), ref _executeOnStartScript, value))
			{
				// If the text does not parse to a filename, SelectedIsExecuteOnStart keeps its
				// previous value.
				if (ExecuteOnStartScript.TryParseFilename(out string? script))
				{
					SelectedIsExecuteOnStart = SelectedScript == script;
				}
			}
		}
	}

	/// <summary>
	/// The command that allows a <see cref="Script"/> to be executed.
	/// </summary>
	public RelayCommand ExecuteScriptCmd => _executeScriptCmd ??= new RelayCommand(ExecuteScript, CanExecuteScript);

	/// <summary>
	/// Gets a list of the lines in the executing script.
	/// </summary>
	public ObservableCollection<string> ExecutingScriptLines => _executingScript;

	/// <summary>
	/// Gets or sets whether the currently executed script is concurrent.
	/// </summary>
	public bool IsConcurrent
	{
		get => _isConcurrent;
		set => Set(nameof(IsConcurrent) , ref _isConcurrent , value);
	}

	/// <summary>
	/// Gets or sets whether the script editor window is enabled.
	/// </summary>
	public bool IsEditable
	{
		get => _isEditable;
		set => Set(nameof(IsEditable) , ref _isEditable , value);
	}
		
	/// <summary>
	/// Gets or sets whether the currently executed script is shutting down the device.
	/// </summary>
	public bool IsPoweringDown
	{
		get => _isPoweringDown;
		set => Set(nameof(IsPoweringDown), ref _isPoweringDown, value);
	}

	/// <summary>
	/// Gets or sets whether the currently executed script is rebooting the device.
	/// </summary>
	public bool IsRebooting
	{
		get => _isRebooting;
		set => Set(nameof(IsRebooting), ref _isRebooting, value);
	}

	/// <summary>
	/// Gets or sets wheter the currently executed script is actively running.
	/// </summary>
	public bool IsScriptRunning
	{
		get => _isRunning;
		set => Set(nameof(IsScriptRunning) , ref _isRunning , value);
	}

	/// <summary>
	/// Gets or sets the text of the currently loaded script.
	/// </summary>
	public string? LoadedScriptText
	{
		get => _loadedScript;
		set
		{
			if (_loadedScript == value)
			{
				return;
			}
			Set(nameof(LoadedScriptText), ref _loadedScript, value);
		}
	}

	/// <summary>
	/// The command that allows to load the selected script for display in the script window.
	/// </summary>
	public RelayCommand LoadScriptCmd => _loadScriptCmd ??= new(LoadScriptText, CanLoadScript);

	/// <summary>
	/// The command that allows to open the communication window for communicating with the device more specifically.
	/// </summary>
	public RelayCommand OpenApiCmd => _openApiViewCmd ??= new(OpenApiWindow);

	/// <summary>
	/// The command that allows to open the script view by itself.
	/// </summary>
	public RelayCommand OpenScriptWindowCmd => _openScriptWindowCmd ??= new(OpenScriptWindow);

	/// <summary>
	/// The command that allows to refresh the list of scripts stored on the device.
	/// </summary>
	public RelayCommand RefreshListCmd => _refreshListCmd ??= new(LoadScripts);

	/// <summary>
	/// The command that allows to save a script on the device.
	/// </summary>
	public RelayCommand SaveScriptCmd => _saveScriptCmd ??= new(WriteScript);

	/// <summary>
	/// Gets the script that is currently being edited.
	/// </summary>
	public string Script
	{
		get => _script;
		set => Set(nameof(Script), ref _script, value);
	}

	/// <summary>
	/// Gets or sets the current execution index.
	/// </summary>
	public int ScriptExecutionIndex
	{
		get => _executionIndex;
		set => Set(nameof(ScriptExecutionIndex), ref _executionIndex, value);
	}

	/// <summary>
	/// Gets a list of the scripts that are available on the device. 
	/// </summary>
	public ObservableCollection<object> Scripts { get; } = new();

	/// <summary>
	/// Gets or sets whether the currently loaded or selected script is <c>ExecuteOnStart</c>.
	/// </summary>
	public bool SelectedIsExecuteOnStart
	{
		get => _selectedIsExecuteOnStart;
		set => Set(nameof(SelectedIsExecuteOnStart), ref _selectedIsExecuteOnStart, value);
	}
	
	/// <summary>
	/// Gets or sets which script on the device is currently selected.
	/// </summary>
	public string SelectedScript
	{
		get => _selectedScript;
		set
		{
			// A null selection is stored as an empty string, so the field never holds null.
			if (Set(nameof(SelectedScript), ref _selectedScript, value ?? string.Empty))
			{
				if (ExecuteOnStartScript.TryParseFilename(out string? script))
				{
					SelectedIsExecuteOnStart = SelectedScript == script;
				}
			}
		}
	}

	/// <summary>
	/// The command that allows to set whether the script editor is enabled.
	/// </summary>
	public RelayCommand<bool> SetEditorEnabledCmd => _setEditorEnabledCmd ??= new RelayCommand<bool>(OnScriptFinished);

	/// <summary>
	/// The command that allows to set whether the current script is <c>ExecuteOnStart</c>.
	/// </summary>
	public RelayCommand<bool> SetExecuteOnStartCmd => _setExecuteOnStartCmd ??= new(SetExecuteOnStart);

	/// <summary>
	/// Gets or sets the amount of conditions that still need to be verified before a <c>When</c>-block exits.
	/// </summary>
	public int WhenConditionCount
	{
		get => _conditionCount;
		set => Set(nameof(WhenConditionCount) , ref _conditionCount , value);
	}

	private async void OpenApiWindow()
	{
		await _dialogService.ShowDialogAsync(nameof(ApiViewVM));
	}

	private void SetExecuteOnStart(bool isExecuteOnStart)
	{
		SaveExecuteOnStart(isExecuteOnStart);
	}

	#region Event subscriptions

	private async void OnConnectionChanged(object? sender, bool e)
	{
		if (e)
		{
			// Acts only on connect, after two seconds: it cancels any running script and reloads
			// the list. Disconnects are ignored.
			await Task.Delay(2000);
			CancelScript();
			LoadScripts();
		}
	}

	private void OnDataReceived(object? sender, string e)
	{
		// Splitting on both '\n' and '\r' with RemoveEmptyEntries means a "\r\n" pair yields no
		// empty row.
		string[] receivedLines = e.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < receivedLines.Length; i++)
		{
			string row = receivedLines[i];

			ProcessStartState(row);
			ProcessStepState(row);
		}
	}

	/// <summary>
	/// Exact finish messages are checked first, then a case-insensitive "Stopped script" row naming
	/// the selection. With no selection, Contains("") is true, so any such row finishes. An error
	/// interruption leaves the editor disabled.
	/// </summary>
	private void ProcessStartState(string row)
	{
		if (row == "Stopped script " || row == "Script execution finished" ||
			row == "Script " + SelectedScript + " is not running." ||
			row == "Executed " + SelectedScript)
		{
			OnScriptFinished(true);
		}
		else if (row == "Script execution was interrupted because an error occurred")
		{
			OnScriptFinished(false);
		}
		else if (row.Contains("Stopped script " , StringComparison.OrdinalIgnoreCase) &&
				 row.Contains(SelectedScript , StringComparison.OrdinalIgnoreCase))
		{
			OnScriptFinished(true);
		}
	}

	private void ProcessStepState(string row)
	{
		// ".VMS" is also contained in ".VMSCRIPT", so one row can match more than one extension.
		string[] scriptDelimiters = {".SCRIPT", ".VMSCRIPT", ".VMS"};
		foreach (string delimiter in scriptDelimiters)
		{
			if (row.ToUpperInvariant().Contains(delimiter, StringComparison.OrdinalIgnoreCase))
			{
				// Any script row without these words resets both flags to false.
				IsRebooting = row.Contains("reboot" , StringComparison.OrdinalIgnoreCase);
				IsPoweringDown = row.Contains("poweroff" , StringComparison.OrdinalIgnoreCase);

				if (row.TryParseFilename(out string? script))
				{
					LocateScript(script);
					IsScriptRunning = true;
				}
			}

			// When/Goto parsing runs only on the last extension pass and only while running, so it
			// happens at most once per row.
			if (!IsScriptRunning || delimiter != scriptDelimiters[^1])
			{
				continue;
			}

			// A line-numbered When, such as ":12: When (", needs two SKIP gotos to exit. A timed
			// or counted When needs one. A trailing "]" marks it concurrent.
			if (Regex.Match(row, @":\d+:\sWhen\s\(").Success)
			{
				IsConcurrent = row.EndsWith("]");
				WhenConditionCount = 2;
			}
			else if (Regex.Match(row, @"When\s\(\d+\sseconds\)|When\s\(\d+\stimes\)|When\s\(\d+\smsec\)").Success)
			{
				IsConcurrent = row.EndsWith("]");
				WhenConditionCount = 1;
			}
			else if (Regex.Match(row, @"Goto\s\(\d+\)|@\d+").Success)
			{
				if (row.Contains("Goto (SKIP)" , StringComparison.OrdinalIgnoreCase))
				{
					// Stepping down from int.MinValue gives -1 instead of wrapping. Example: with
					// count 2, the first "Goto (SKIP)" leaves 1 and returns with IsConcurrent
					// kept. The second reaches 0 and clears IsConcurrent. Any other Goto resets
					// the count to 0.
					WhenConditionCount = WhenConditionCount == int.MinValue ? -1 : WhenConditionCount - 1;
					if (WhenConditionCount > 0)
					{
						return;
					}
				}
				else
				{
					WhenConditionCount = 0;
				}
				IsConcurrent = false;
			}
		}
	}
	#endregion

	#region Load/Save/Create/Delete
	private bool CanDeleteScript(string arg)
	{
		return !string.IsNullOrEmpty(arg);
	}

	private async void CreateScript(string? script)
	{
		// Save and list go as one ';'-joined command line.
		string cmd = "SaveScript " + script + ".SCRIPT" + ";ListUserScripts";
		await _communicator.SendAsync(cmd);
		LoadScripts();
	}

	private async void DeleteScript(string? script)
	{
		if (script == null)
		{
			return;
		}

		string cmd = "DeleteScript " + script + ";ListUserScripts";
		await _communicator.SendAsync(cmd);
		// The local entry is removed at once, without waiting for the ListUserScripts reply. The
		// selection and text are then cleared.
		lock (Scripts)
		{
			Scripts.Remove(script);
		}
		Script = string.Empty;
		SelectedScript = string.Empty;
		LoadedScriptText = string.Empty;
	}

	private async void LoadScripts()
	{
		SelectedScript = string.Empty;

		string[] scripts = { "ListUserScripts" , "ExecuteScript KSS.SCRIPT" };
		Task loadTask = LoadTaskAsync(scripts);
		// The two ksQuickInit loads run only while ExecuteOnStartScript is still empty, that is,
		// not yet read.
		Task refreshTask = ExecuteOnStartScript == string.Empty ? LoadTaskAsync("RelativeToAbsolutePath /etc/init/ksQuickInit.SCRIPT") : Task.CompletedTask;
		Task loadOnStart = ExecuteOnStartScript == string.Empty ? LoadTaskAsync("ReadScript ksQuickInit.SCRIPT") : Task.CompletedTask;
		
		await Task.WhenAll(loadTask , refreshTask , loadOnStart);
	}

	/// <summary>
	/// Clears Scripts, then sends the commands as one ';'-joined line. The reply handler chooses
	/// how to parse from commands[0].
	/// </summary>
	private async Task LoadTaskAsync(params string[] commands)
	{
		lock (Scripts)
		{
			Scripts.Clear();
		}

		// One load listens at a time, so each reply reaches the load that asked for it.
		await _loadGate.WaitAsync();
		EventHandler? loadedHandler = null;
		_scriptLoadedHandler = loadedHandler = (sender, _) =>
		{
			StringResponseManager rsp = (StringResponseManager) sender;
			rsp.ResponseReceived -= loadedHandler;
			// The gate is released when the reply arrives, not after the send, so the next load
			// subscribes only after this one's reply. If no reply comes, later loads wait
			// indefinitely.
			_loadGate.Release();
			if (commands[0].Contains("ListUserScripts"))
			{
				// Entries are separated by "*****". Only the text before the first '.' is kept, so
				// "Foo.SCRIPT" becomes "Foo".
				foreach (string line in rsp.ResponseLines.Split(new string[] {"*****"} , StringSplitOptions.RemoveEmptyEntries))
				{
					string[] filename = line.Split(new string[] { "." } , StringSplitOptions.RemoveEmptyEntries);
					lock (Scripts)
					{
						Scripts.Add(filename[0]);
					}
				}
			}
			else if (commands[0].Contains("ReadScript ksQuickInit.SCRIPT"))
			{
				ExecuteOnStartScript = rsp.ResponseLines;
			}
			else
			{
				foreach (string str in rsp.ResponseLines.Split(new string[] {"*****"} , StringSplitOptions.RemoveEmptyEntries))
				{
					lock (Scripts)
					{
						// Any other reply is added whole with all spaces removed.
						Scripts.Add(str.Replace(" " , string.Empty , StringComparison.CurrentCultureIgnoreCase));
					}
				}
			}
		};
		_communicator.ResponseManager.ResponseReceived += _scriptLoadedHandler;
		await _communicator.SendAsync(string.Join(";" , commands));
	}

	private async Task RefreshExecuteOnStart()
	{
		_scriptLoadedHandler = (_, _) => ExecuteOnStart = _selectedIsExecuteOnStart;

		_communicator.ResponseManager.ResponseReceived += _scriptLoadedHandler;
		await _communicator.SendAsync("RelativeToAbsolutePath /etc/init/ksQuickInit.SCRIPT;ReadScript ksQuickInit.SCRIPT");
	}

	private async void SaveExecuteOnStart(bool isExecuteOnStart)
	{
		if (string.IsNullOrEmpty(ExecuteOnStartScript))
		{
			await RefreshExecuteOnStart();
		}

		ExecuteOnStart = isExecuteOnStart;

		string script;

		if (isExecuteOnStart)
		{
			script = "ExecuteScript " + SelectedScript;
		}
		else
		{
			string[] lines = ExecuteOnStartScript.Split(new[] { '\n' , '\r' } , StringSplitOptions.RemoveEmptyEntries);
			script = lines.Length > 0 ? lines[0] : string.Empty;
		}

		// The path is resolved first so OverwriteLine and ReadScript act on ksQuickInit.SCRIPT.
		await _communicator.SendAsync("RelativeToAbsolutePath /etc/init/ksQuickInit.SCRIPT");
		await _communicator.SendAsync("OverwriteLine 1 {" + script + "} ksQuickInit.SCRIPT");
		await _communicator.SendAsync("ReadScript ksQuickInit.SCRIPT");
	}

	private bool CanLoadScript()
	{
		return !string.IsNullOrEmpty(SelectedScript);
	}

	private async void LoadScriptText()
	{
		await _communicator.SendSync("RelativeToAbsolutePath SCRIPTS/" + SelectedScript + ".SCRIPT");
		// The handler detaches itself on the first reply and fills the editor on the dispatcher.
		// After one second it checks execution heads.
		_scriptLoadedHandler = async (sender, _)  =>
		{
			((StringResponseManager) sender).ResponseReceived -= _scriptLoadedHandler;
			Script = LoadedScriptText = ((StringResponseManager) sender).ResponseLines;
			_dispatcherService.Invoke(WriteToCodeEditor);
			await Task.Delay(TimeSpan.FromSeconds(1));
			_dispatcherService.Invoke(CheckScriptExecutionHeads);
		};

		_communicator.ResponseManager.ResponseReceived += _scriptLoadedHandler;

		string cmd = "ReadScript " + SelectedScript + ".SCRIPT";
		if (!SelectedScript.Contains("SCRIPT", StringComparison.CurrentCultureIgnoreCase))
		{
			cmd = $"ReadScript {SelectedScript}.SCRIPT";
		}

		await _communicator.SendAsync(cmd);
	}

	private async void WriteScript()
	{
		string[] lines = Script.Split(new[] { "\r\n", "\r", "\n" } , StringSplitOptions.None);
		await _communicator.SendAsync("DeleteScript " + SelectedScript + ".SCRIPT");
		await _communicator.SendAsync("RelativeToAbsolutePath SCRIPTS/" + SelectedScript + ".SCRIPT");
		for (int index = 0; index < lines.Length; index++)
		{
			await _communicator.SendAsync("OverwriteLine " + (index + 1) + " {" + lines[index] + "} " + SelectedScript + ".SCRIPT");
		}
		DeviceUpdated?.Invoke(this, EventArgs.Empty);
	}
	#endregion

	#region Execute/Cancel
	private async void CancelConcurrent()
	{
		// Clearing the flag before sending triggers the OnPropertyChanged reload.
		IsScriptRunning = false;
		await _communicator.SendAsync("CancelConcurrentScript " + SelectedScript + ";ListUserScripts");
	}

	private async void CancelScript()
	{
		IsScriptRunning = false;
		await _communicator.SendAsync("CancelScript " + SelectedScript + ";ListUserScripts;<<<UnlockEditor 0;UnlockEditor 1>>>");
	}

	private async void CancelWhen()
	{
		IsScriptRunning = false;
		await _communicator.SendAsync("CancelWhen " + SelectedScript + ";ListUserScripts");
	}

	private bool CanCancelScript()
	{
		return IsScriptRunning;
	}

	private bool CanExecuteScript()
	{
		return !string.IsNullOrEmpty(SelectedScript);
	}

	private async void ExecuteScript()
	{
		// Execution starts only after a cancel has completed and the script list reload has begun.
		await WaitForRunningScripts();

		IsScriptRunning = true;

		await _communicator.SendAsync("ExecuteScript " + SelectedScript);
	}

	private async Task WaitForRunningScripts()
	{
		_runScriptHandler = async (sender, _) =>
		{
			// This handler does nothing unless a script is running. Otherwise it detaches itself,
			// cancels on the dispatcher and polls every second until _isRunning is false.
			if (!_isRunning)
			{
				return;
			}

			if (SelectedScript.TryParseFilename(out string? script))
			{
				SelectedScript = script;
			}

			Debug.Assert(sender != null , nameof(sender) + " != null");
			((CodeController) sender).ChangesLocked -= _runScriptHandler;
			_runScriptHandler = null;

			_dispatcherService.Invoke(CancelScript);
			while (_isRunning == true)
			{
				await Task.Delay(TimeSpan.FromSeconds(1));
			}
		};
		
		if (SelectedScript.Equals(Rayfin.EXECUTE_ON_START , StringComparison.InvariantCultureIgnoreCase))
		{
			// The execute-on-start entry is run under the name "KSS".
			SelectedScript = "KSS";
		}

		bool finished = false;
		// Runs a single pass. It subscribes before CancelScript so the ScriptFinished event cannot
		// be missed. If the event never fires, the await never completes and the script is not
		// started.
		while (!finished)
		{
			TaskCompletionSource<bool> taskSource = new();
			EventHandler scriptFinishedHandler = (_, _) => taskSource.SetResult(true);

			_communicator.ResponseManager.ScriptFinished += scriptFinishedHandler;
			
			CancelScript();
			
			await taskSource.Task;
			
			_communicator.ResponseManager.ScriptFinished -= scriptFinishedHandler;

			LoadScripts();
			finished = true;
		}
	}
	#endregion

	private async void OnPropertyChanged(object? _, System.ComponentModel.PropertyChangedEventArgs e)
	{
		// Set raises only on a real change, so this runs once each time IsScriptRunning turns
		// false.
		if (e.PropertyName != nameof(IsScriptRunning))
		{
			return;
		}

		if (_isRunning)
		{
			return;
		}

		if (Script.TryParseFilename(out string? script))
		{
			SelectedScript = script;
		}

		await _communicator.SendAsync($"TestScript {SelectedScript}");
		await Task.Delay(TimeSpan.FromSeconds(2));
		_dispatcherService.Invoke(RefreshCodeEditor);
	}

	#region Editor events

	private void OpenScriptWindow()
	{
		_codeWindow.Visibility = Visibility.Visible;
		LoadScriptText();
	}

	private void RefreshCodeEditor()
	{
		// OpenScriptWindow reloads the text, and the heads are checked right after.
		_executingScript.Clear();

		_dispatcherService.Invoke(() => { OpenScriptWindow(); CheckScriptExecutionHeads();});
	}

	private void WriteToCodeEditor()
	{
		if (LoadedScriptText == null)
		{
			return;
		}

		ClearCodeEditor();
		string[] lines = LoadedScriptText.Split(new[] { '\r', '\n' } , StringSplitOptions.RemoveEmptyEntries);
		foreach (string line in lines)
		{
			// Each add goes through the dispatcher because the collection is bound to the UI.
			_dispatcherService.Invoke(() => _executingScript.Add(line));
		}
	}

	private async Task ReloadScriptAsync()
	{
		_runScriptHandler?.Invoke(this, true);
		await ReadScriptAsync(SelectedScript);
		_dispatcherService.Invoke(ClearCodeEditor);

		// Splits only on '\n' and keeps empty lines, so any '\r' stays at line ends, unlike
		// WriteToCodeEditor.
		string[] lines = LoadedScriptText.Split('\n', StringSplitOptions.None);
		foreach (string line in lines)
		{
			_dispatcherService.Invoke(() => _executingScript.Add(line));
		}
	}
	#endregion

	private void LocateScript(string script)
	{
		// Spaces are removed before matching, so "ExecuteScript Foo" matches "ExecuteScriptFoo".
		// The first line containing it wins. If none matches, the index equals lines.Length.
		string[] lines = Script.Replace(" " , string.Empty , StringComparison.OrdinalIgnoreCase).Split(new[] { '\n' },
			StringSplitOptions.RemoveEmptyEntries);

		int index = 0;
		for (; index < lines.Length; index++)
		{
			if (!lines[index].Contains($"ExecuteScript{script}" , StringComparison.OrdinalIgnoreCase))
			{
				continue;
			}

			break;
		}

		ScriptExecutionIndex = index;
	}

	/// <summary>
	/// The first line marks the script running unless it says "Stopped executing". Its first
	/// "Fatrat:1: ".Length (10) characters are cut off and stored back into ResponseLines.
	/// </summary>
	private void CheckScriptExecutionHeads()
	{
		if (!IsScriptRunning)
		{
			return;
		}

		if (_communicator.ResponseManager is not StringResponseManager rsp)
		{
			return;
		}

		string[] lines = rsp.ResponseLines.Split(new[] { '\n', '\r' } , StringSplitOptions.RemoveEmptyEntries);
		for (int index = 0; index < lines.Length; index++)
		{
			string line = lines[index];

			if ((index == 0 && !line.Contains("Stopped executing" , StringComparison.OrdinalIgnoreCase)) ||
				line.Contains("Executing" , StringComparison.OrdinalIgnoreCase))
			{
				if (index == 0 && line.Length >= "Fatrat:1: ".Length)
				{
					rsp.ResponseLines = line.Substring("Fatrat:1: ".Length);
				}

				IsScriptRunning = true;
				continue;
			}

			if (line.Contains("Stopped executing" , StringComparison.OrdinalIgnoreCase))
			{
				// The field is written directly, so ScriptExecutionIndex raises no change
				// notification here.
				_executionIndex = 0;
				IsScriptRunning = false;
				return;
			}

			string status;
			if (line.Contains("[TEST ONLY]" , StringComparison.OrdinalIgnoreCase))
			{
				// A "[TEST ONLY]" line is at least 11 characters long, so cutting 10 cannot go out
				// of range.
				status = line.Substring("Fatrat:1: ".Length);
			}
			else
			{
				status = line.Substring(Math.Max(0, line.LastIndexOf(' ')));
			}

			// A status shorter than 8 characters ends the whole scan. Only the first 8 characters
			// are used to locate the script.
			if (status.Length < 8)
			{
				return;
			}

			string sub = status[..8];
			status = sub.TrimStart('*');
			status = status.TrimEnd(':');
			status = status.TrimEnd(':');
			status = status.TrimStart('_');
			status = status.Trim();
			LocateScript(status);
		}
	}
}
