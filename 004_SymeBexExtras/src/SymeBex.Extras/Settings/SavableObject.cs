/*
 * Base for observable objects whose properties marked with the Savable attribute are written to a
 * settings service as they are set, and can be read back through a shared loader. Setting a
 * property goes through Save, which builds a key from an optional nesting folder, the SettingsID
 * prefix, the stored name, the ID and the suffix. SaveSettings writes every marked property at
 * once. The load methods can open a settings file first, then hand the object, service, dispatcher
 * and key parts to the loader; the async forms run it on the thread pool.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using SymeBex.Interfaces;
using SymeBex.Settings;
using SymeBex.Settings.Interfaces;

namespace SymeBex.Extras.Settings
{
    public class SavableObject : ObservableObject, ILoadable
    {
        protected readonly ISettingsService settingsService;
        private readonly bool nest;
        /// <summary>
        /// Defaults to the application dispatcher; only the constructors that take an IDispatcher
        /// replace it.
        /// </summary>
        private readonly IDispatcher dispatcher = Helpers.AppDispatcher.Instance;

        public SavableObject(ISettingsService settings, bool nest = false) : this(settings, string.Empty, nest) { }

        public SavableObject(ISettingsService settings, string id, bool nest = false) : this(settings, new SettingsID(id), nest) { }

        public SavableObject(ISettingsService settings, IDispatcher dispatcher, bool nest = false) : this(settings, string.Empty, dispatcher, nest) { }

        /// <summary>
        /// Chains to the SettingsID constructor first, then overwrites the default dispatcher with
        /// the one given.
        /// </summary>
        public SavableObject(ISettingsService settings, string id, IDispatcher dispatcher, bool nest = false) : this(settings, new SettingsID(id), nest)
        {
            this.dispatcher = dispatcher;
        }

        public SavableObject(ISettingsService settings, SettingsID id, bool nest = false)
        {
            this.settingsService = settings;
            this.SettingsID = id;
            this.nest = nest;
        }

        public string ID => this.SettingsID.ID;

        public SettingsID SettingsID
        {
            get;
            set;
        }

        /// <summary>
        /// Passes the base Set a callback that saves the new value under the property's name, so
        /// marked properties are written as they are assigned.
        /// </summary>
        protected override bool Set<T>(string propertyName, ref T field, T newValue) => base.Set<T>(propertyName, ref field, newValue, () => this.Save<T>(propertyName, newValue));

        protected void Save<T>(string propertyName, T value)
        {
            // propertyName must name a public property of the runtime type, since GetProperty
            // yields null otherwise and reading its attributes would then throw.
            Savable savable = this.GetType().GetProperty(propertyName).GetCustomAttributes(true).OfType<Savable>().FirstOrDefault();

            // Properties without Savable, or objects built with a null service, are not written.
            if (this.settingsService == null || savable == null)
                return;

            string name = string.IsNullOrEmpty(savable.SaveAsName) ? propertyName : savable.SaveAsName;
            // Example: nest true, ID "Cam1", empty prefix and suffix, property Gain with no
            // SaveAsName gives the key "Cam1\GainCam1".
            this.settingsService.Update((this.nest ? ID + @"\" : string.Empty) + this.SettingsID.Prefix + name + this.SettingsID.ID + this.SettingsID.Suffix, value, (Dictionary<string, string>)null, true);
        }

        public virtual void SaveSettings()
        {
            PropertyInfo[] infos = this.GetType().GetProperties();
            foreach (PropertyInfo info in infos)
            {
				// Only public properties carrying Savable are passed on; Save looks the attribute
				// up again to pick the stored name.
				if (info.GetCustomAttributes(true).OfType<Savable>().FirstOrDefault() != null)
				{
					this.Save(info.Name, info.GetValue(this));
				}
            }
        }

        public virtual async Task LoadSettingsAsync(string path)
        {
            this.settingsService?.Open(path, false);
            await this.LoadSettingsAsync();
        }

        public virtual async Task LoadSettingsAsync()
        {
            // Runs the synchronous LoadSettings on a thread-pool thread; the dispatcher handed to
            // the loader is there for work that needs the UI thread.
            await Task.Run(() => this.LoadSettings());
        }

        public virtual void LoadSettings()
        {
            if (this.settingsService == null)
                return;

            // Passes the same nesting folder that Save puts in front of its keys, so saved and
            // loaded keys line up.
            SoldeNiaPropertySettings.LoadSettings(this, this.settingsService, this.dispatcher, nest ? ID + @"\" : string.Empty, this.SettingsID.ID);
        }

        public virtual void LoadSettings(string path)
        {
            this.settingsService?.Open(path, false);
            this.LoadSettings();
        }
    }

    #region Settings ID

    /// <summary>
    /// Key parts for a savable object; ToString joins Prefix, ID and Suffix with no separators.
    /// </summary>
    public class SettingsID
    {
        public string ID { get; set; } = string.Empty;

        public string Prefix { get; set; } = string.Empty;

        public string Suffix { get; set; } = string.Empty;

        public SettingsID(string id)
        {
            this.ID = id;
        }

        public override string ToString() => this.Prefix + this.ID + this.Suffix;

        public static implicit operator SettingsID(string id) => new SettingsID(id);

        /// <summary>
        /// Converting back gives Prefix + ID + Suffix, so a string to SettingsID to string round
        /// trip returns the same text only while prefix and suffix stay empty.
        /// </summary>
        public static implicit operator string(SettingsID settings) => settings.ToString();
    }

    #endregion
}
