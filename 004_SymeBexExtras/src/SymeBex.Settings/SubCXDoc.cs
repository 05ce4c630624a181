/*
 * Keeps settings as an in-memory XDocument under a Settings root, loaded by Open from a file
 * beside the program. A key such as "Camera\Gain" names a path of child elements: Update creates
 * that path and stores the value, while the readers and Remove walk it through Find, all while
 * holding docLock.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using SymeBex.Messaging.Models;
using SymeBex.Settings.Interfaces;

namespace SymeBex.Settings
{
    /// <summary>
    /// Settings in an XML file: each part of a key is an element, a value is the element's text and
    /// its attributes are the element's attributes. The file is created when the first change is saved.
    /// </summary>
    public class SubCXDoc : ISettingsService
    {
        /// <summary>
        /// Guards path, save and document, so Open can replace the document while other threads
        /// update or read it.
        /// </summary>
        private readonly object docLock = new object();
        private string path;
        private bool save;
        private XDocument document;

        /// <param name="path">The file, relative to the program's folder unless rooted.</param>
        /// <param name="save">Whether changes are written to the file.</param>
        public SubCXDoc(string path, bool save = true)
        {
            Open(path, save);
        }

        public void Open(string path, bool save = true)
        {
            lock (docLock)
            {
                // Path.Combine returns a rooted path unchanged, and backslashes become the
                // platform separator, so "Config\s.xml" also works where the separator is a slash.
                this.path = Path.Combine(AppContext.BaseDirectory, path.Replace('\\', Path.DirectorySeparatorChar));
                this.save = save;
                // A missing file gives an empty document, and the file is only written by a later
                // save.
                document = File.Exists(this.path) ? XDocument.Load(this.path) : new XDocument(new XElement("Settings"));
            }
        }

        public void Update<T>(string key, T value, Dictionary<string, string> attributes = null, bool save = true)
        {
            lock (docLock)
            {
                XElement element = document.Root;
                // Missing parts are created, so Update("A\B", 5) on an empty document gives
                // <Settings><A><B>5</B></A></Settings>.
                foreach (string name in Names(key))
                {
                    XElement child = element.Element(name);
                    if (child == null)
                        element.Add(child = new XElement(name));
                    element = child;
                }

                // Setting Value replaces any child elements with the text, and the invariant
                // culture writes 1.5 as "1.5" on any machine.
                element.Value = System.Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture) ?? string.Empty;
                foreach (KeyValuePair<string, string> attribute in attributes ?? new Dictionary<string, string>())
                    element.SetAttributeValue(attribute.Key, attribute.Value);

                // Writes only when both this call's save and the instance's save are true; the
                // folder is created first because the file may not exist yet.
                if (save && this.save)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    document.Save(path);
                }
            }
        }

        public XInfo Load(string key, bool anywhere = false)
        {
            lock (docLock)
            {
                return ToInfo(Find(key, anywhere)) ?? new XInfo();
            }
        }

        public T Load<T>(string key, bool anywhere = false)
        {
            T value = default(T);
            lock (docLock)
            {
                XElement element = Find(key, anywhere);
                // A missing key returns default(T), but text the converter rejects throws, whereas
                // TryLoad returns false.
                if (element != null)
                    value = Convert<T>(element.Value);
            }
            return value;
        }

        public IEnumerable<XInfo> LoadAll(string key)
        {
            lock (docLock)
            {
                // Lists the key's direct children; an unknown key gives an empty list.
                return Find(key, false)?.Elements().Select(ToInfo).ToList() ?? new List<XInfo>();
            }
        }

        public bool TryLoad<T>(string key, ref T value)
        {
            lock (docLock)
            {
                XElement element = Find(key, false);
                if (element == null)
                    return false;

                try
                {
                    value = Convert<T>(element.Value);
                    return true;
                }
                catch (Exception)
                {
                    // On false, value keeps what the caller passed in.
                    return false;
                }
            }
        }

        public void Remove(string key)
        {
            lock (docLock)
            {
                XElement element = Find(key, false);
                if (element == null)
                    return;

                element.Remove();
                if (save)
                    document.Save(path);
            }
        }

        /// <summary>
        /// Empty parts are dropped, so "\A\\B\" gives A and B, and each part is encoded into a
        /// valid XML name: "1st" becomes "_x0031_st".
        /// </summary>
        private static IEnumerable<string> Names(string key)
            => key.Split('\\', StringSplitOptions.RemoveEmptyEntries).Select(XmlConvert.EncodeLocalName);

        /// <summary>
        /// The element at the key's path, or with anywhere the first element of the key's last name at any depth.
        /// </summary>
        private XElement Find(string key, bool anywhere)
        {
            if (anywhere)
                return document.Root.Descendants(Names(key).Last()).FirstOrDefault();

            XElement element = document.Root;
            foreach (string name in Names(key))
            {
                element = element.Element(name);
                if (element == null)
                    return null;
            }
            return element;
        }

        private static XInfo ToInfo(XElement element)
        {
            if (element == null)
                return null;

            // An element with children reports an empty value, because XElement.Value would join
            // all descendant text; attribute namespaces are dropped.
            XInfo info = new XInfo { Value = element.HasElements ? string.Empty : element.Value };
            foreach (XAttribute attribute in element.Attributes())
                info.Attributes[attribute.Name.LocalName] = attribute.Value;
            return info;
        }

        private static T Convert<T>(string text)
            => (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromInvariantString(text);
    }
}
