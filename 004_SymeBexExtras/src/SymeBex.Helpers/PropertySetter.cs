using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using SymeBex.Attributes;
using SymeBex.Communicators.DataTypes;
using SymeBex.Communicators.Interfaces;
using SymeBex.Interfaces;
using SymeBex.Messaging.Interfaces;

namespace SymeBex.Helpers
{
    /// <summary>
    /// Sets the properties of the reactive objects from the lines a device sends: a line that names a
    /// property ("Zoom 2.5") sets that property of each object that has it, through the dispatcher.
    /// An object's appended name is added to its property names ("IsOn" + "Port 4").
    /// </summary>
    public class PropertySetter
    {
        private readonly IDispatcher dispatcher;

        public PropertySetter(INotifier notifier, IDispatcher dispatcher)
        {
            this.dispatcher = dispatcher;
            if (notifier is ISenderReceiver<CommunicationData> receiver)
                receiver.DataReceived += (s, line) => Set(line);
        }

        /// <summary>
        /// The name must end at a word boundary: "Zoom" does not set from "ZoomSpeed 3".
        /// </summary>
        public bool UseBoundary { get; set; }

        /// <summary>
        /// The name must begin the line, rather than stand anywhere in it.
        /// </summary>
        public bool MatchBeginning { get; set; }

        public List<object> ReactiveObjects { get; } = new List<object>();

        public Dictionary<object, string> AppendPropertyName { get; } = new Dictionary<object, string>();

        /// <summary>
        /// Sets each property the line names from the text after the name.
        /// </summary>
        public void Set(string line)
        {
            if (string.IsNullOrWhiteSpace(line))
                return;

            foreach (object target in ReactiveObjects.Where(o => o != null).ToArray())
            {
                AppendPropertyName.TryGetValue(target, out string append);
                foreach (PropertyInfo property in target.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanWrite && p.GetIndexParameters().Length == 0))
                {
                    string pattern = (MatchBeginning ? "^" : string.Empty) + Regex.Escape(property.Name + append) + (UseBoundary ? @"\b" : string.Empty) + @"[\s=:]*(?<value>.*)$";
                    Match match = Regex.Match(line.Trim(), pattern);
                    if (match.Success && TryConvert(property, match.Groups["value"].Value.Trim(), out object value))
                        dispatcher.Invoke(() => property.SetValue(target, value));
                }
            }
        }

        private static bool TryConvert(PropertyInfo property, string text, out object value)
        {
            value = null;
            ConverterAttribute converter = property.GetCustomAttribute<ConverterAttribute>();
            if (converter != null && Activator.CreateInstance(converter.ConverterType) is IConvert convert)
                return convert.TryConvert(text, out value);

            Type type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
            if (type == typeof(bool) && (text == "0" || text == "1"))
            {
                value = text == "1";
                return true;
            }

            TypeConverter typeConverter = TypeDescriptor.GetConverter(type);
            if (!typeConverter.CanConvertFrom(typeof(string)))
                return false;

            try
            {
                value = typeConverter.ConvertFromString(null, CultureInfo.InvariantCulture, text);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
