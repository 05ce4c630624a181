// Replacement for MvvmLightLibs (GalaSoft.MvvmLight), written from its callers in AlsaRa and SymeBex.Extras.
using System;
#if WINDOWS
using System.Windows.Input;
#endif

namespace GalaSoft.MvvmLight.CommandWpf
{
    /// <summary>
    /// The RelayCommand the WPF views bind to; it works as GalaSoft.MvvmLight.Command.RelayCommand does,
    /// and in the Windows build one with a canExecute also raises CanExecuteChanged when WPF suggests a requery.
    /// </summary>
    public class RelayCommand : GalaSoft.MvvmLight.Command.RelayCommand
    {
        private readonly bool requery;

        public RelayCommand(Action execute, bool keepTargetAlive = false) : base(execute, keepTargetAlive)
        {
        }

        public RelayCommand(Action execute, Func<bool> canExecute, bool keepTargetAlive = false) : base(execute, canExecute, keepTargetAlive)
        {
            this.requery = canExecute != null;
        }
#if WINDOWS

        public override event EventHandler CanExecuteChanged
        {
            add
            {
                base.CanExecuteChanged += value;
                if (this.requery)
                    CommandManager.RequerySuggested += value;
            }

            remove
            {
                base.CanExecuteChanged -= value;
                if (this.requery)
                    CommandManager.RequerySuggested -= value;
            }
        }
#endif
    }
}
