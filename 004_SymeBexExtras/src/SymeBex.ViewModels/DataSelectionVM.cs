using GalaSoft.MvvmLight;

namespace SymeBex.ViewModels
{
    /// <summary>
    /// The NMEA sentences chosen from the inputs' data.
    /// </summary>
    public class DataSelectionVM : ObservableObject
    {
    }
}
