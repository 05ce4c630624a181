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
	public class SerialSettingsVM : SoldeNiaBaseVM, ILoadable
	{
		private ISettingsService settings;
		
		
		public SerialSettingsVM() : this(new SubCXDoc("Settings\\SerialSettings.xml"), string.Empty, null, null)
		{
			
		}


		[PreferredConstructor]
		public SerialSettingsVM(ISettingsService settings, string id, IDialogService dialog, IHelpService helpService) : 
			base(settings, id, dialog, helpService, false)
		{
			this.settings = settings;


			foreach (SoldeNiaObservableSerial serial in AvailableSerial)
			{
				serial.PropertyChanged += Serial_PropertyChanged;
				this.Load(serial);
			}

			SerialLibrary.Instance.AvailableSerial.CollectionChanged += AvailableSerial_CollectionChanged;
			
		}

		public ISettingsService Settings
		{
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

		private void Load(SoldeNiaObservableSerial serial)
		{
			var com = serial.Address["ComPort"];
			var port = serial.Address["PortDescription"];

			var baudrateput = string.Empty;
			var rtsenableput = string.Empty;
			var dtrenableput = string.Empty;
			var waitfornewlineput = string.Empty;
			var mtimeoutput = string.Empty;
			var dtimeoutput = string.Empty;
			var terminatorput = string.Empty;


			if (settings?.TryLoad($"{com}\\BaudRate", ref baudrateput) ?? false)
			{
				serial.Address = new SerialAddress(port, int.Parse(baudrateput));
			}

			if (settings?.TryLoad($"{com}\\RTSEnable", ref rtsenableput) ?? false)
			{
				serial.RTSEnable = bool.Parse(rtsenableput);
			}

			if (settings?.TryLoad($"{com}\\DTREnable", ref dtrenableput) ?? false)
			{
				serial.DTREnable = bool.Parse(dtrenableput);
			}

			if (settings?.TryLoad($"{com}\\WaitForNewLine", ref waitfornewlineput) ?? false)
			{
				serial.WaitForNewLine = bool.Parse(waitfornewlineput);
			}

			TimeSpan ts;
			var ms = 0;
			if (settings?.TryLoad($"{com}\\MasterTimeout", ref mtimeoutput) ?? false)
			{
				serial.MasterTimeout = int.TryParse(mtimeoutput, out ms) ? TimeSpan.FromMilliseconds(ms) : TimeSpan.TryParse(mtimeoutput, out ts) ? ts : serial.MasterTimeout;
			}

			if (settings?.TryLoad($"{com}\\DataTimeout", ref dtimeoutput) ?? false)
			{
				serial.DataTimeout = int.TryParse(dtimeoutput, out ms) ? TimeSpan.FromMilliseconds(ms) : TimeSpan.TryParse(dtimeoutput, out ts) ? ts : serial.DataTimeout;
			}

			if (settings?.TryLoad($"{com}\\Terminator", ref terminatorput) ?? false)
			{
				serial.Terminator = terminatorput;
			}
		}

		public override string ToString()
		{
			return "Available Communicators";
		}
	}
}
