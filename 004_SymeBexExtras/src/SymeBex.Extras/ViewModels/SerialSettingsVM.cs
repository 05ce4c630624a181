using SymeBex.Communicators.Interfaces;
using SymeBex.Communicators.Serial;
using SymeBex.Extras.Communicators;
using SymeBex.Extras.IOC;
using SymeBex.Extras.Messaging.Interfaces;
using SymeBex.Models;
using SymeBex.Settings;
using SymeBex.Settings.Interfaces;
using System;
using System.Collections.Specialized;
using System.ComponentModel;

namespace SymeBex.Extras.ViewModels
{
	/// <summary>
	/// Stores each serial communicator's settings under keys of the form
	/// "&lt;ComPort&gt;\&lt;PropertyName&gt;".
	/// </summary>
	public class SerialSettingsVM : SoldeNiaBaseVM, ILoadable
	{
		private ISettingsService settings;
		
		
		/// <summary>
		/// Defaults to Settings\SerialSettings.xml with no dialog or help service.
		/// </summary>
		public SerialSettingsVM() : this(new SubCXDoc("Settings\\SerialSettings.xml"), string.Empty, null, null)
		{
			
		}


		[PreferredConstructor]
		public SerialSettingsVM(ISettingsService settings, string id, IDialogService dialog, IHelpService helpService) : 
			base(settings, id, dialog, helpService, false)
		{
			this.settings = settings;


			// Every item in AvailableSerial must be a SoldeNiaObservableSerial, or this cast
			// throws.
			foreach (SoldeNiaObservableSerial serial in AvailableSerial)
			{
				serial.PropertyChanged += Serial_PropertyChanged;
				this.Load(serial);
			}

			// Ports added to the shared library later are hooked up and loaded by the handler.
			SerialLibrary.Instance.AvailableSerial.CollectionChanged += AvailableSerial_CollectionChanged;
			
		}

		public ISettingsService Settings
		{
			// The lazily created document is used only when the constructor received null.
			get { return settings ?? (settings = new SubCXDoc("Settings\\SerialSettings.xml")); }
		}

		public System.Collections.ObjectModel.ObservableCollection<ICommunicator> AvailableSerial
		{
			get { return SerialLibrary.Instance.AvailableSerial; }
		}

		private void AvailableSerial_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.OldItems != null)
			{
				foreach (var item in e.OldItems)
				{
					(item as SoldeNiaObservableSerial).PropertyChanged -= Serial_PropertyChanged;
				}
			}

			if (e.NewItems != null)
			{
				foreach (var item in e.NewItems)
				{
					var serial = item as SoldeNiaObservableSerial;
					serial.PropertyChanged += Serial_PropertyChanged;
					this.Load(serial);
				}
			}
		}

		private void Serial_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			var serial = sender as SoldeNiaObservableSerial;
			if (serial != null)
			{
				// Example key "COM3\BaudRate"; the value is read by reflection from the property
				// named in the event.
				var key = serial.Address["ComPort"] + "\\" + e.PropertyName;
				settings?.Update(key, sender.GetType().GetProperty(e.PropertyName).GetValue(sender), null, true);
			}
		}

		private void Save(string entry, string value)
		{
			settings.Update(entry, value, null, true);
		}

		public override void LoadSettings(string path)
		{
			settings.Open(path);


			foreach (SoldeNiaObservableSerial serial in AvailableSerial)
			{
				this.Load(serial);
			}
		}

		/// <summary>
		/// Each value is applied only if its key exists. Malformed baud or bool text makes Parse
		/// throw, and a stored BaudRate replaces Address while keeping PortDescription.
		/// </summary>
		private void Load(SoldeNiaObservableSerial serial)
		{
			var com = serial.Address["ComPort"];
			var portDescription = serial.Address["PortDescription"];

			var baudRate = string.Empty;
			var rtsEnable = string.Empty;
			var dtrEnable = string.Empty;
			var waitForNewLine = string.Empty;
			var masterTimeout = string.Empty;
			var dataTimeout = string.Empty;
			var terminator = string.Empty;


			if (settings?.TryLoad($"{com}\\BaudRate", ref baudRate) ?? false)
			{
				serial.Address = new SerialAddress(portDescription, int.Parse(baudRate));
			}

			if (settings?.TryLoad($"{com}\\RTSEnable", ref rtsEnable) ?? false)
			{
				serial.RTSEnable = bool.Parse(rtsEnable);
			}

			if (settings?.TryLoad($"{com}\\DTREnable", ref dtrEnable) ?? false)
			{
				serial.DTREnable = bool.Parse(dtrEnable);
			}

			if (settings?.TryLoad($"{com}\\WaitForNewLine", ref waitForNewLine) ?? false)
			{
				serial.WaitForNewLine = bool.Parse(waitForNewLine);
			}

			TimeSpan ts;
			var ms = 0;
			if (settings?.TryLoad($"{com}\\MasterTimeout", ref masterTimeout) ?? false)
			{
				// Accepts plain milliseconds or TimeSpan text: "500" gives 0.5 s and "00:00:02"
				// gives 2 s. Anything else keeps the current value.
				serial.MasterTimeout = int.TryParse(masterTimeout, out ms) ? TimeSpan.FromMilliseconds(ms) : TimeSpan.TryParse(masterTimeout, out ts) ? ts : serial.MasterTimeout;
			}

			if (settings?.TryLoad($"{com}\\DataTimeout", ref dataTimeout) ?? false)
			{
				serial.DataTimeout = int.TryParse(dataTimeout, out ms) ? TimeSpan.FromMilliseconds(ms) : TimeSpan.TryParse(dataTimeout, out ts) ? ts : serial.DataTimeout;
			}

			if (settings?.TryLoad($"{com}\\Terminator", ref terminator) ?? false)
			{
				serial.Terminator = terminator;
			}
		}

		public override string ToString()
		{
			return "Available Communicators";
		}
	}
}
