/*
 * Sends event-log entries, the project directory and the project name as text through
 * ICommunicator.SendAsync, each message starting with its own StringTable prefix. Notifying
 * properties hold the text, and three lazily created RelayCommands trigger the sends. IsRecording
 * is a plain notifying flag. The constructor keeps the communicator and subscribes to its
 * IsConnectedChanged event.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using SymeBex.Communicators.DataTypes;
using SymeBex.Communicators.Interfaces;
using SymeBex.Extras.Messaging.Interfaces;
using SymeBex.Settings.Interfaces;

public sealed partial class EventLogViewModel : ObservableObject
{
    #region Fields

    private readonly ICommunicator communicator;
    private string eventDescription;
    private string eventTitle;
    private bool isRecording;
    private RelayCommand logEvent;
    private string projectDirectory;
    private string projectName;
    private RelayCommand setProjectDirCmd;
    private RelayCommand setProjectNameCmd;

    #endregion Fields

    #region Constructors

    public EventLogViewModel(ICommunicator communicator, ISettingsService settingsService, IDialogService dialogService, IHelpService helpService)
    {
        this.communicator = communicator;
        communicator.IsConnectedChanged += Communicator_IsConnectedChanged;
    }

    #endregion Constructors

    #region Properties

    public string EventDescription
    {
        get
        {
            return eventDescription;
        }
        set
        {
            Set(ref eventDescription, value);
        }
    }

    public string EventTitle
    {
        get
        {
            return eventTitle;
        }
        set
        {
            Set(ref eventTitle, value);
        }
    }

    public bool IsRecording
    {
        get
        {
            return isRecording;
        }
        set
        {
            Set(ref isRecording, value);
        }
    }

    public RelayCommand LogEvent
    {
        get
        {
            // Created on first read and cached, so every caller gets the same command instance.
            return logEvent ?? (logEvent = new RelayCommand(SendLogEvent));
        }
    }

    public string ProjectDirectory
    {
        get
        {
            return projectDirectory;
        }
        set
        {
            // Leading spaces and both kinds of slash are stripped before storing; for example, "
            // /data\run" becomes "data\run". Inner and trailing characters are kept.
            Set(ref projectDirectory, value.TrimStart(' ', '/', '\\'));
        }
    }

    public string ProjectName
    {
        get
        {
            return projectName;
        }
        set
        {
            Set(ref projectName, value);
        }
    }

    public RelayCommand SetProjectDirCmd
    {
        get
        {
            return setProjectDirCmd ?? (setProjectDirCmd = new RelayCommand(SendProjectDirectory));
        }
    }

    public RelayCommand SetProjectNameCmd
    {
        get
        {
            return setProjectNameCmd ?? (setProjectNameCmd = new RelayCommand(SendProjectName));
        }
    }

    #endregion Properties

    #region Methods

    private async void SendLogEvent()
    {
        // This StringTable entry separates the title from the description in the message.
        var separator = StringTable.Get(-126149827);
        // A null description becomes empty, and every occurrence of the separator is removed from
        // it, so the description adds none of its own; the title is not filtered.
        var description = (EventDescription ?? string.Empty).Replace(separator, string.Empty);
        // The message is laid out as prefix + EventTitle + separator + description; a null title
        // contributes nothing, because string concatenation treats null as empty.
        await communicator?.SendAsync(StringTable.Get(-126149875) + EventTitle + separator + description);
    }

    private async void SendProjectDirectory()
    {
        // Sends the prefix followed by the directory as already trimmed by the ProjectDirectory
        // setter.
        await communicator?.SendAsync(StringTable.Get(-126149835) + ProjectDirectory);
    }

    private async void SendProjectName()
    {
        await communicator?.SendAsync(StringTable.Get(-126150435) + ProjectName);
    }

    #endregion Methods
}
