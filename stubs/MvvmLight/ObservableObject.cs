// Replacement for MvvmLightLibs (GalaSoft.MvvmLight), written from its callers in AlsaRa and SymeBex.Extras.
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace GalaSoft.MvvmLight
{
    public class ObservableObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged(string propertyName)
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        /// <summary>
        /// Stores the new value and raises PropertyChanged when it differs from the field's.
        /// </summary>
        protected bool Set<T>(string propertyName, ref T field, T newValue)
        {
            if (EqualityComparer<T>.Default.Equals(field, newValue))
                return false;

            field = newValue;
            RaisePropertyChanged(propertyName);
            return true;
        }

        protected bool Set<T>(ref T field, T newValue, [CallerMemberName] string propertyName = null)
            => Set(propertyName, ref field, newValue);
    }
}
