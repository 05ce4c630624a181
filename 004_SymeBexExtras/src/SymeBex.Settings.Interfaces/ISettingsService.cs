using System.Collections.Generic;
using SymeBex.Messaging.Models;

namespace SymeBex.Settings.Interfaces
{
    /// <summary>
    /// Settings kept under keys; a key's parts are separated by backslashes ("COM3\BaudRate").
    /// </summary>
    public interface ISettingsService
    {
        void Open(string path, bool save = true);

        void Update<T>(string key, T value, Dictionary<string, string> attributes = null, bool save = true);

        XInfo Load(string key, bool anywhere = false);

        T Load<T>(string key, bool anywhere = false);

        IEnumerable<XInfo> LoadAll(string key);

        bool TryLoad<T>(string key, ref T value);

        void Remove(string key);
    }
}
