/*
 * Adapts a parameterless action and an optional boolean predicate to WPF's ICommand. The
 * constructor wraps both in WeakAction and WeakFunc. CanExecute calls the predicate only when the
 * wrapper reports IsStatic or IsAlive. Execute runs CanExecute again before invoking the action.
 */
using SymeBex.Helpers;
using System;
using System.Windows.Input;

namespace SymeBex.Extras.Command
{
    public class RelayCommand : ICommand
    {
        private readonly WeakAction _execute;

        private readonly WeakFunc<bool> _canExecute;

        public RelayCommand(Action execute)
            : this(execute, null)
        {
        }

        /// <summary>
        /// A null execute throws ArgumentNullException. A null canExecute leaves _canExecute null,
        /// which every other member treats as always executable.
        /// </summary>
        public RelayCommand(Action execute, Func<bool> canExecute)
        {
            if (execute == null)
            {
                throw new ArgumentNullException("execute");
            }

            _execute = new WeakAction(execute);
            if (canExecute != null)
            {
                _canExecute = new WeakFunc<bool>(canExecute);
            }
        }

        /// <summary>
        /// Handlers attach to CommandManager.RequerySuggested only when a predicate exists. Without
        /// one, CanExecute cannot change, so add and remove quietly do nothing.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add
            {
                if (_canExecute != null)
                {
                    CommandManager.RequerySuggested += value;
                }
            }

            remove
            {
                if (_canExecute != null)
                {
                    CommandManager.RequerySuggested -= value;
                }
            }
        }

        public WeakAction ExecuteAction => _execute;

        public WeakFunc<bool> CanExecuteFunc => _canExecute;

        public void RaiseCanExecuteChanged()
        {
            CommandManager.InvalidateRequerySuggested();
        }

        public bool CanExecute(object parameter)
        {
            // A predicate whose target is neither static nor alive is never invoked and yields
            // false, which disables the command.
            return _canExecute == null || ((_canExecute.IsStatic || _canExecute.IsAlive) && _canExecute.Execute());
        }

        /// <summary>
        /// The parameter matters only as an argument to CanExecute. If the action's target is gone,
        /// the call is skipped without error.
        /// </summary>
        public virtual void Execute(object parameter)
        {
            if (CanExecute(parameter) && _execute != null
                && (_execute.IsStatic || _execute.IsAlive))
            {
                _execute.Execute();
            }
        }
    }
}
