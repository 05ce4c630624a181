using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace SymeBex.Extras
{
    public class ObservableObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged(string propertyName)
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        /// <summary>
        /// Stores the new value and raises PropertyChanged when it differs from the field's.
        /// </summary>
        protected virtual bool Set<T>(string propertyName, ref T field, T newValue)
            => Set(propertyName, ref field, newValue, null);

        /// <summary>
        /// As Set, and runs onChanged after a change.
        /// </summary>
        protected bool Set<T>(string propertyName, ref T field, T newValue, Action onChanged)
        {
            if (EqualityComparer<T>.Default.Equals(field, newValue))
                return false;

            field = newValue;
            RaisePropertyChanged(propertyName);
            onChanged?.Invoke();
            return true;
        }

        protected bool Set<T>(ref T field, T newValue, [CallerMemberName] string propertyName = null)
            => Set(propertyName, ref field, newValue);
    }
}
