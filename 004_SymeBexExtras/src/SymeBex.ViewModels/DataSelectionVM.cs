using System.Collections.ObjectModel;
using GalaSoft.MvvmLight;
using SymeBex.Models;

namespace SymeBex.ViewModels
{
    /// <summary>
    /// The NMEA sentences chosen from the inputs' data.
    /// </summary>
    public class DataSelectionVM : ObservableObject
    {
        public ObservableCollection<NmeaDefinition> Definitions { get; } = new ObservableCollection<NmeaDefinition>();
    }
}
