/*
 * Manages data outputs. An IDataRouter of the selected type is created through the IOC container;
 * once it is connected, it gets the lowest free id, is registered with MessageIOC for data
 * messages and is saved as type-tagged JSON under DataOutputs\OutputN. Saved outputs are
 * deserialized, connected and re-added at construction. The serial router type is the default
 * selection and is selected again after each add, which creates a fresh pending output.
 */
using Newtonsoft.Json;
using SymeBex.Extras.Command;
using SymeBex.Extras.DataRouters;
using SymeBex.Extras.IOC;
using SymeBex.Interfaces;
using SymeBex.Messaging.Interfaces;
using SymeBex.Messaging.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace SymeBex.Extras.ViewModels
{
	public class DataRouterOutputVM : ObservableObject
	{
		private readonly IMessageRouter messageRouter;
		private readonly JsonSerializerSettings jsonSettings = new JsonSerializerSettings();
		private readonly SymeBex.Settings.Interfaces.ISettingsService settings;

		#region AddCmd

		private SymeBex.Extras.Command.RelayCommand addCmd;
		public SymeBex.Extras.Command.RelayCommand AddCmd
		{
			get
			{
				return this.addCmd
					?? (this.addCmd = new SymeBex.Extras.Command.RelayCommand(
						() =>
						{
							// Ids are assigned only here; outputs restored by Load keep the id
							// stored in their JSON.
							this.Output.Id = GetNextId();
							Add(this.Output);
						},
					() =>
					{
						return this.Output?.IsConnected ?? false;
					}));
			}
		}

		#endregion AddCmd

		public ObservableCollection<IDataRouter> Outputs { get; } = new ObservableCollection<IDataRouter>();

		#region Output

		/// <summary>
		/// This initial instance is disconnected and replaced as soon as the constructor selects
		/// the serial router type.
		/// </summary>
		private IDataRouter output = new SerialRouter();
		public IDataRouter Output
		{
			get
			{
				return this.output;
			}
			set
			{
				this.Set(nameof(this.Output), ref this.output, value);
			}
		}

		#endregion Output

		#region OutputTypes

		public IEnumerable<Tuple<Type, string>> OutputTypes { get; }

		#endregion OutputTypes

		#region RemoveCmd

		private SymeBex.Extras.Command.RelayCommand<IDataRouter> removeCmd;
		public SymeBex.Extras.Command.RelayCommand<IDataRouter> RemoveCmd
		{
			get
			{
				return this.removeCmd
					?? (this.removeCmd = new SymeBex.Extras.Command.RelayCommand<IDataRouter>(
						(IDataRouter o) =>
						{
							// Removal disconnects without awaiting, stops data delivery and
							// deletes the saved entry, even when the output was not in the list.
							o.DisconnectAsync();
							MessageIOC.Instance.Remove(MessageTypes.Data, o);
							if (this.Outputs.Contains(o))
							{
								this.Outputs.Remove(o);
							}

							this.settings.Remove($@"DataOutputs\Output{o.Id}");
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
				// The command runs even when the type is unchanged, so reselecting a type replaces
				// the pending output.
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
							this.Output?.DisconnectAsync();
							IDataRouter c = Extras.IOC.SimpleIoc.Default.CreateInstance(t.Item1) as IDataRouter;
							this.Output = c;
						}));
			}
		}

		#endregion SelectionChangedCmd

		public DataRouterOutputVM(
			 IEnumerable<Tuple<Type, string, IDataRouter>> outputTypes,
			 IMessageRouter messageRouter,
			 SymeBex.Settings.Interfaces.ISettingsService settings)
		{
			if (outputTypes.Any(i => !typeof(IDataRouter).IsAssignableFrom(i.Item1)))
			{
				throw new ArgumentException("All types must be IDataRouter");
			}

			this.jsonSettings.TypeNameHandling = TypeNameHandling.All;

			this.OutputTypes = outputTypes.Select(o => new Tuple<Type, string>(o.Item1, o.Item2));
			this.messageRouter = messageRouter;
			this.settings = settings;

			// Requires a SerialRouter entry in outputTypes; without one, First throws.
			this.SelectedType = this.OutputTypes.Where(t => t.Item1 == typeof(Extras.DataRouters.SerialRouter)).First();

			Load();
		}

		public void Add(IDataRouter o)
		{
			if (o == null)
			{
				throw new ArgumentNullException("Output cannot be null");
			}

			this.Outputs.Add(o);
			MessageIOC.Instance.Add(MessageTypes.Data, o);
			// Output is cleared first so the selection command does not disconnect the router that
			// was just added.
			this.Output = null;
			this.SelectedType = this.OutputTypes.Where(t => t.Item1 == typeof(Extras.DataRouters.SerialRouter)).First();

			// Every add rewrites the settings entry, including for outputs being restored by Load.
			this.settings.Update(
				$@"DataOutputs\Output{o.Id}",
				JsonConvert.SerializeObject(o, this.jsonSettings),
				new Dictionary<string, string>()
				{
					{ "Desc", o.ToString() }
				});
		}

		/// <summary>
		/// Uses the same smallest-free-id scan as for inputs. For example, ids 0,2 give 1.
		/// </summary>
		private int GetNextId()
		{
			List<IDataRouter> l = this.Outputs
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

		/// <summary>
		/// Called from the constructor as async void, so it runs only until the first connection
		/// await that has not finished. Later outputs are connected one after another and added
		/// after the constructor returns, each whether or not its connection succeeded.
		/// </summary>
		private async void Load()
		{
			IEnumerable<XInfo> outputs = this.settings.LoadAll("DataOutputs");
			foreach (XInfo i in outputs)
			{
				IDataRouter output = JsonConvert.DeserializeObject<IDataRouter>(i.Value, this.jsonSettings);
				if (!await output.ConnectAsync())
				{
				}

				Add(output);
			}
		}
	}
}
