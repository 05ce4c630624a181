// Replacement for MvvmLightLibs (GalaSoft.MvvmLight), written from its callers in AlsaRa and SymeBex.Extras.
using System;
using System.Windows.Input;

namespace GalaSoft.MvvmLight.Command
{
    /// <summary>
    /// A command that runs an action on its parameter, converted to T when it is not one already
    /// (a view passes "5" to a RelayCommand&lt;int&gt;).
    /// </summary>
    public class RelayCommand<T> : ICommand
    {
        private readonly Action<T> execute;
        private readonly Func<T, bool> canExecute;

        public RelayCommand(Action<T> execute, bool keepTargetAlive = false) : this(execute, null, keepTargetAlive)
        {
        }

        public RelayCommand(Action<T> execute, Func<T, bool> canExecute, bool keepTargetAlive = false)
        {
            this.execute = execute ?? throw new ArgumentNullException(nameof(execute));
            this.canExecute = canExecute;
        }

        public virtual event EventHandler CanExecuteChanged;

        public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);

        public bool CanExecute(object parameter) => canExecute?.Invoke(Convert(parameter)) ?? true;

        public void Execute(object parameter)
        {
            if (CanExecute(parameter))
                execute(Convert(parameter));
        }

        private static T Convert(object parameter)
            => parameter == null ? default : parameter is T value ? value : (T)System.Convert.ChangeType(parameter, typeof(T));
    }
}
