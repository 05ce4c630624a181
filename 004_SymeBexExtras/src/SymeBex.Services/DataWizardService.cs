using SymeBex.ViewModels;

namespace SymeBex.Services
{
    /// <summary>
    /// The steps of setting up the sensor data: the inputs and outputs, then the data chosen from them.
    /// </summary>
    public class DataWizardService
    {
        public DataWizardService(DataIOCollectionVM io, DataSelectionVM selection, string helpMenu)
        {
            IO = io;
            Selection = selection;
            HelpMenu = helpMenu;
        }

        public DataIOCollectionVM IO { get; }

        public DataSelectionVM Selection { get; }

        public string HelpMenu { get; }
    }
}
