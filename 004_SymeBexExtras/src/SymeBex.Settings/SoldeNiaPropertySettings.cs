/*
 * Restores an object's saved property values: every writable public property marked [Savable] is
 * looked up in the settings service under one key, converted from invariant text by its type's
 * TypeDescriptor converter, and set through the dispatcher's Invoke.
 */
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using SymeBex.Interfaces;
using SymeBex.Messaging.Models;
using SymeBex.Settings.Interfaces;

namespace SymeBex.Settings
{
    public static class SoldeNiaPropertySettings
    {
        /// <summary>
        /// Sets each [Savable] property of the target to the value saved under prefix + its name + id, through the dispatcher.
        /// </summary>
        public static void LoadSettings(object target, ISettingsService settings, IDispatcher dispatcher, string prefix, string id)
        {
            foreach (PropertyInfo property in target.GetType().GetProperties().Where(p => p.CanWrite))
            {
                Savable savable = property.GetCustomAttributes(true).OfType<Savable>().FirstOrDefault();
                if (savable == null)
                    continue;

                // The key is prefix, then SaveAsName or the property name, then id, joined with no
                // separator: prefix "Cam", name "Gain" and id "2" give "CamGain2".
                XInfo saved = settings.Load(prefix + (string.IsNullOrEmpty(savable.SaveAsName) ? property.Name : savable.SaveAsName) + id);
                if (saved.Value == null)
                    continue;

                object value = TypeDescriptor.GetConverter(property.PropertyType).ConvertFromInvariantString(saved.Value);
                dispatcher.Invoke(() => property.SetValue(target, value));
            }
        }
    }
}
