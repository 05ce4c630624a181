using SymeBex.Extras.Messaging.Interfaces;
using SymeBex.Extras.Settings;
using SymeBex.Settings.Interfaces;

namespace SymeBex.Extras
{
    /// <summary>
    /// A view model whose [Savable] properties are saved as they are set, with the dialog service it reports through.
    /// </summary>
    public class SoldeNiaBaseVM : SavableObject
    {
        public SoldeNiaBaseVM(ISettingsService settings, string id, IDialogService dialog, IHelpService help, bool nest) : base(settings, id, nest)
        {
            this.Dialog = dialog;
        }

        public IDialogService Dialog { get; }
    }
}
