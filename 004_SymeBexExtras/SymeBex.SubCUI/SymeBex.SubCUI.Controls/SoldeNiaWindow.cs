using System.Windows;
using System.Windows.Input;

namespace SymeBex.SubCUI.Controls
{
    /// <summary>
    /// The maker's window: F1 (the Help command) opens the window's help.
    /// </summary>
    public class SoldeNiaWindow : Window
    {
        public SoldeNiaWindow()
        {
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Help, (sender, e) => OpenHelp()));
        }

        protected virtual void OpenHelp()
        {
        }
    }
}
