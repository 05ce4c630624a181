/*
 * Turns a DataEntry's comma-separated data into editable NmeaField rows. The first field is the
 * header, and the definition with that header names the remaining values. When no definition
 * matches, or the value count differs, the rows are named d0, d1 and so on. Setting Entry
 * reprocesses the data on a background task serialized by a lock, and every change to Fields goes
 * through the app dispatcher. Renaming any field raises FieldNamesUpdated.
 */
using SymeBex.DiveLog;
using SymeBex.Extras.Helpers;
using SymeBex.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace SymeBex.Extras.ViewModels
{
	public class DataEntryVM : ObservableObject
	{
		public DataEntryVM(IEnumerable<NmeaDefinition> definitions) : this(definitions, null)
		{ }

		public ObservableCollection<NmeaField> Fields { get; } = new ObservableCollection<NmeaField>();

		public DataEntryVM(IEnumerable<NmeaDefinition> definitions, DataEntry entry)
		{
			this.definitions = definitions;
			this.entry = entry;

			// The constructor processes the entry synchronously. A null entry leaves Fields empty
			// and raises no property changes.
			EntryUpdated();

		}

		#region Definition

		private NmeaDefinition definition;
		public NmeaDefinition Definition
		{
			get => this.definition;
			set => this.Set(nameof(this.Definition), ref this.definition, value);
		}

		#endregion Definition

		#region definitions

		private IEnumerable<NmeaDefinition> definitions;

		#endregion definitions

		#region Entry

		private DataEntry entry;
		private readonly object updating = new object();
		public DataEntry Entry
		{
			get => this.entry;
			set
			{
				if (this.Set(nameof(this.Entry), ref this.entry, value))
				{
					Task.Run(() => { lock (this.updating) { EntryUpdated(); } });
				}
			}
		}

		#endregion Entry

		public event EventHandler FieldNamesUpdated;

		public string Header { get => DataEntryHelpers.GetHeader(this.entry); }

		private void EntryUpdated()
		{
			if (this.entry == null) { return; }
			this.Definition = this.definitions.FirstOrDefault(d => d.Header == this.Header);

			// The header is dropped, so data "HDR,1,2" gives the values 1 and 2.
			string[] data = (this.entry.Data?.Split(',') ?? new string[0])
				.Skip(1)
				.ToArray();

			// For example, with field names a,b and values 1,2 the counts agree, so rows are named
			// a and b. With only the name a, the mismatch switches to generic rows d0=1 and d1=2.
			bool modified = this.Definition == null;

			if (this.Definition != null)
			{
				string[] fieldNames = this.Definition.FieldNames.ToArray();
				modified |= fieldNames.Length != data.Length;

				if (!modified)
				{
					// If the current row names already equal the definition's names in order, only
					// the values are overwritten and existing rows stay in place. Otherwise the
					// rows are cleared and rebuilt.
					bool updateDataOnly = true;
					if (!this.Fields
						.Select(f => f.Name)
						.ToArray()
						.SequenceEqual(fieldNames))
					{
						AppDispatcher.Instance.Invoke(() => this.Fields.Clear());
						updateDataOnly = false;
					}

					AppDispatcher.Instance.Invoke(() =>
					{
						for (int i = 0; i < data.Length; i++)
						{
							if (updateDataOnly)
							{
								this.Fields.First(f => f.Name == fieldNames[i]).Value = data[i];
							}
							else
							{
								NmeaField n = new NmeaField(fieldNames[i], data[i]);
								this.Fields.Add(n);
								n.PropertyChanged += NewField_PropertyChanged;
							}
						}
					});
				}


			}

			if (modified)
			{
				AppDispatcher.Instance.Invoke(() =>
				{
					this.Fields.Clear();
					for (int i = 0; i < data.Length; i++)
					{
						NmeaField n = new NmeaField($"d{i}", data[i]);
						this.Fields.Add(n);
						n.PropertyChanged += NewField_PropertyChanged;
					}
				});
			}

			this.RaisePropertyChanged(nameof(this.Header));
			this.RaisePropertyChanged(nameof(this.Fields));
		}

		private void NewField_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(NmeaField.Name))
			{
				this.FieldNamesUpdated?.Invoke(this, EventArgs.Empty);
			}
		}
	}
}
