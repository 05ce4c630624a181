/*
 * Wraps a private Dictionary and raises change events after each write through the indexer, Add or
 * Clear, while reads and enumeration pass straight through. Every change is reported as a Reset
 * plus an "Item[]" property change, so views reload the whole dictionary rather than one entry.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

namespace SymeBex.Extras
{
    /// <summary>
    /// A dictionary that tells its views when it changes.
    /// </summary>
    public class ObservableDictionary<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>, INotifyCollectionChanged, INotifyPropertyChanged
    {
        private readonly Dictionary<TKey, TValue> items = new Dictionary<TKey, TValue>();

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public event PropertyChangedEventHandler PropertyChanged;

        public TValue this[TKey key]
        {
            get => items[key];
            set
            {
                items[key] = value;
                OnChanged();
            }
        }

        public void Add(TKey key, TValue value)
        {
            // A duplicate key throws here, before OnChanged, so no event is raised.
            items.Add(key, value);
            OnChanged();
        }

        public void Clear()
        {
            items.Clear();
            OnChanged();
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() => items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();

        private void OnChanged()
        {
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            // "Item[]" is the property name bindings use for indexer values.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Item[]"));
        }
    }
}
