/*
 * Manages the list of data inputs. A communicator of the selected type is created through the IOC
 * container; once it is connected, it is wrapped with a matcher into a FilteredCommunicator,
 * registered with the message router and saved as type-tagged JSON under DataInputs\InputN. Stored
 * inputs are deserialized, reconnected and re-added at construction. Every change to an input, its
 * matcher or an NMEA definition is written back to settings. The consolidator's NMEA matcher list
 * is kept equal to the NMEA matchers of the current inputs, and notifications from inputs are
 * re-raised as data messages.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SymeBex.Communicators.Interfaces;
using SymeBex.Extras.Communicators;
using SymeBex.Extras.Command;
using SymeBex.Extras.Helpers;
using SymeBex.Extras.IOC;
using SymeBex.Extras.Models;
using SymeBex.Extras.Settings;
using SymeBex.Helpers;
using SymeBex.Interfaces;
using SymeBex.Messaging.Interfaces;
using SymeBex.Messaging.Models;
using SymeBex.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace SymeBex.Extras.ViewModels
{
	public class CommunicatorInputVM : ObservableObject, INotifier
	{
		private readonly IMessageRouter messageRouter;
		/// <summary>
		/// TypeNameHandling.All is set in the constructor so the saved JSON carries concrete type
		/// names, which lets Load rebuild the right communicator and matcher types.
		/// </summary>
		private readonly JsonSerializerSettings jsonSettings = new JsonSerializerSettings();
		private readonly SymeBex.Settings.Interfaces.ISettingsService settings;

		#region AddCmd

		private SymeBex.Extras.Command.RelayCommand addCmd;
		public SymeBex.Extras.Command.RelayCommand AddCmd
		{
			get
			{
				// The command is created once on first access. Add is enabled only while the
				// pending Input reports that it is connected.
				return this.addCmd
					?? (this.addCmd = new SymeBex.Extras.Command.RelayCommand(
						() =>
						{
							Add();
						},
					() =>
					{
						return this.Input?.IsConnected ?? false;
					}));
			}
		}

		#endregion AddCmd

		#region Consolidator

		private SymeBex.Extras.Models.DataConsolidator consolidator;
		public SymeBex.Extras.Models.DataConsolidator Consolidator
		{
			get => this.consolidator;
			set
			{
				// Handlers are attached only when a different consolidator is assigned. Definition
				// edits then go to SaveDefinition and header edits go to SaveConsolidator.
				if (this.Set(nameof(this.Consolidator), ref this.consolidator, value))
				{
					this.consolidator.DefinitionChanged += (_, e) => SaveDefinition(e);
					this.consolidator.HeaderChanged += (_, e) => SaveConsolidator(e);
				}
			}
		}

		#endregion Consolidator

		public ObservableCollection<FilteredCommunicator> Inputs { get; } = new ObservableCollection<FilteredCommunicator>();

		#region Defs

		public IEnumerable<NmeaDefinition> Defs { get; }

		#endregion Defs

		#region Input

		private ICommunicator input = null;
		public ICommunicator Input
		{
			get => this.input;
			set => this.Set(nameof(this.Input), ref this.input, value);
		}

		#endregion Input

		#region InputTypes

		public IEnumerable<Tuple<Type, string>> InputTypes { get; }

		#endregion InputTypes

		#region RemoveCmd

		private SymeBex.Extras.Command.RelayCommand<SymeBex.Extras.Communicators.FilteredCommunicator> removeCmd;
		public SymeBex.Extras.Command.RelayCommand<SymeBex.Extras.Communicators.FilteredCommunicator> RemoveCmd
		{
			get
			{
				return this.removeCmd
					?? (this.removeCmd = new SymeBex.Extras.Command.RelayCommand<SymeBex.Extras.Communicators.FilteredCommunicator>(
						(SymeBex.Extras.Communicators.FilteredCommunicator i) =>
						{
							Remove(i);
						}));
			}
		}

		#endregion RemoveCmd

		#region SelectedType

		private Tuple<Type, string> selectedType = null;
		public Tuple<Type, string> SelectedType
		{
			get
			{
				return this.selectedType;
			}
			set
			{
				// The command runs even when Set reports no change, so reassigning the same type
				// still disconnects and replaces the pending Input.
				this.Set(nameof(this.SelectedType), ref this.selectedType, value);
				SelectionChangedCmd.Execute(value);
			}
		}

		#endregion SelectedType

		#region SelectionChangedCmd

		private SymeBex.Extras.Command.RelayCommand<Tuple<Type, string>> selectionChangedCmd;
		public SymeBex.Extras.Command.RelayCommand<Tuple<Type, string>> SelectionChangedCmd
		{
			get
			{
				return this.selectionChangedCmd
					?? (this.selectionChangedCmd = new SymeBex.Extras.Command.RelayCommand<Tuple<Type, string>>(
						t =>
						{
							// The previous pending communicator is disconnected without awaiting
							// before a fresh instance of the chosen type replaces it. A type that
							// is not an ICommunicator would give a null Input.
							this.Input?.DisconnectAsync();
							ICommunicator c = Extras.IOC.SimpleIoc.Default.CreateInstance(t.Item1) as ICommunicator;
							this.Input = c;
						}));
			}
		}

		#endregion SelectionChangedCmd

		public CommunicatorInputVM(
			IEnumerable<Tuple<Type, string, ICommunicator>> inputTypes,
			IMessageRouter messageRouter,
			SymeBex.Settings.Interfaces.ISettingsService settings,
			DataConsolidator con,
			IEnumerable<NmeaDefinition> defs)
		{
			// Rejects any type not assignable to ICommunicator, because the selection command
			// would otherwise produce a null Input.
			if (inputTypes.Any(i => !typeof(ICommunicator).IsAssignableFrom(i.Item1)))
			{
				throw new ArgumentException("All types must be ICommunicator");
			}

			this.jsonSettings.TypeNameHandling = TypeNameHandling.All;

			// The projection is lazy, so each enumeration builds new tuples. An empty type list
			// makes the First calls throw.
			this.InputTypes = inputTypes.Select(i => new Tuple<Type, string>(i.Item1, i.Item2));
			this.messageRouter = messageRouter;
			this.settings = settings;
			this.Defs = defs;
			this.Consolidator = con;

			// Selecting the first type creates the initial pending communicator before any stored
			// inputs are restored.
			this.SelectedType = this.InputTypes.First();
			messageRouter.Add(this);
			Load();
		}

		public event EventHandler<NotifyEventArgs> Notify;

		public void Add()
		{
			Add(this.Input, new Matcher());
		}

		public void Add(ICommunicator input, IMatcher matcher)
		{
			if (input == null)
			{
				throw new ArgumentNullException("Input cannot be null");
			}

			// A newly built wrapper always gets the lowest free id.
			Add(new Extras.Communicators.FilteredCommunicator(input, matcher, this.Defs, GetNextId()));
		}

		public void Add(Extras.Communicators.FilteredCommunicator input)
		{
			if (input == null)
			{
				throw new ArgumentNullException("Input cannot be null");
			}

			// Restored inputs keep their saved id. A negative id marks an input that still needs
			// one assigned.
			if (input.Id < 0)
			{
				input.Id = GetNextId();
			}

			this.Inputs.Add(input);
			this.messageRouter.Add(input.Communicator);
			// Input is cleared before SelectedType is reset. This way the selection command
			// disconnects nothing, instead of disconnecting the communicator that was just added,
			// and a new pending instance is created.
			this.Input = null;
			this.SelectedType = this.InputTypes.First();

			// Save writes only inputs already in Inputs, so it must come after the Add above.
			Save(input);
			input.Communicator.Notify += Input_Notify;
			input.PropertyChanged += (_, __) => Save(input);
			input.Matcher.PropertyChanged += (_, __) => Save(input);
			// When the matcher is replaced, MatcherChanged subscribes to the new matcher and
			// resyncs the consolidator.
			input.MatcherChanged += (_, __) => MatcherChanged(input);
			input.NmeaDefinitionChanged += (_, e) => SaveDefinition(e);

			UpdateConsolidator();
		}

		public void Remove(Extras.Communicators.FilteredCommunicator input)
		{
			if (input == null)
			{
				throw new ArgumentNullException("Input cannot be null");
			}

			// The communicator is disconnected and its settings entry is removed even if the input
			// was not in the list.
			input.Communicator.DisconnectAsync();
			if (this.Inputs.Contains(input))
			{
				input.Communicator.Notify -= Input_Notify;
				this.messageRouter.Remove(input.Communicator);
				this.Inputs.Remove(input);
			}

			this.settings.Remove($@"DataInputs\Input{input.Id}");
			UpdateConsolidator();
		}

		public override string ToString()
		{
			return "Data";
		}

		/// <summary>
		/// Returns the smallest id not taken by scanning the ids in ascending order. For example,
		/// ids 0,1,3 give 2; ids 1,2 give 0; and ids 0,1,2 give 3.
		/// </summary>
		private int GetNextId()
		{
			List<FilteredCommunicator> l = this.Inputs
				.OrderBy(d => d.Id)
				.ToList();

			for (int i = 0; i < l.Count(); i++)
			{
				if (l[i].Id != i)
				{
					return i;
				}
			}

			return l.Count();
		}

		private void Input_Notify(object sender, NotifyEventArgs e)
		{
			// Forwards the notification text with this view model as sender, tagged as a data
			// message.
			this.Notify?.Invoke(this, new NotifyEventArgs(e.Notification, MessageTypes.Data));
		}

		private void Load()
		{
			IEnumerable<XInfo> inputs = this.settings.LoadAll("DataInputs");
			foreach (XInfo i in inputs)
			{
				FilteredCommunicator input = JsonConvert.DeserializeObject<FilteredCommunicator>(i.Value, this.jsonSettings);
				input.SetDefs(this.Defs);

				// Connecting starts in the background and is not awaited, so the input is added
				// and saved before its connection attempt finishes. A failure is only written to
				// the console.
				Task.Run(async () =>
				{
					if (!await input.Communicator.ConnectAsync())
					{
						Console.WriteLine($@"Could not open connection to communicator: {input.Communicator}");
					}
				});

				Add(input);
			}
		}

		private void MatcherChanged(FilteredCommunicator input)
		{
			// Only the new matcher gains a save handler here; the original matcher was subscribed
			// in Add.
			input.Matcher.PropertyChanged += (_, __) => Save(input);
			UpdateConsolidator();
		}

		private void Save(Extras.Communicators.FilteredCommunicator input)
		{
			if (!this.Inputs.Contains(input)) { return; }
			this.settings.Update(
				$@"DataInputs\Input{input.Id}",
				JsonConvert.SerializeObject(input, this.jsonSettings),
				new Dictionary<string, string>()
				{
					{ "Desc", input.ToString() }
				});
		}

		private void SaveConsolidator(string header)
		{
			// A null or empty header is not stored.
			if (string.IsNullOrEmpty(header)) { return; }

			this.settings.Update(
				$@"DataConsolidator",
				header);
		}

		private void SaveDefinition(NmeaDefinition definition)
		{
			// Definitions whose header is empty or five dashes are not saved. Otherwise only the
			// field names are stored, keyed by the header.
			if (definition.Header == string.Empty) { return; }
			if (definition.Header == "-----") { return; }
			this.settings.Update(
				$@"NmeaDefinitions\Def{definition.Header}",
				JsonConvert.SerializeObject(definition.FieldNames));
		}

		private void UpdateConsolidator()
		{
			if (this.Consolidator == null) { return; }
			// The list is changed through the app dispatcher so that it matches exactly the
			// NmeaMatcher instances of the current inputs. Other matcher kinds are left out.
			AppDispatcher.Instance.Invoke(() =>
				this.Consolidator.NmeaMatchers.MakeEqualTo(
					this.Inputs
					.Select(i => i.Matcher)
					.Where(m => m is NmeaMatcher)
					.Select(m => m as NmeaMatcher)
					.ToList()));
		}
	}
}
