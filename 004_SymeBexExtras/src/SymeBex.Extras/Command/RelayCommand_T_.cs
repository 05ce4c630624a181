/*
 * Implements the typed form of the relay command. A command parameter arrives as object, is
 * converted toward T where possible, and then reaches a WeakFunc predicate and a WeakAction
 * action. Null parameters for value-type T are replaced by default(T) before either delegate runs.
 * CanExecuteChanged is routed through CommandManager.RequerySuggested, as in the untyped command.
 */
using System;
using System.Windows.Input;
using SymeBex.Helpers;

namespace SymeBex.Extras.Command
{
    public class RelayCommand<T> : ICommand
    {
        private readonly WeakAction<T> _execute;

        private readonly WeakFunc<T, bool> _canExecute;

        public RelayCommand(Action<T> execute)
            : this(execute, null)
        {
        }

        public RelayCommand(Action<T> execute, Func<T, bool> canExecute)
        {
            if (execute == null)
            {
                throw new ArgumentNullException("execute");
            }

            _execute = new WeakAction<T>(execute);
            if (canExecute != null)
            {
                _canExecute = new WeakFunc<T, bool>(canExecute);
            }
        }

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

        public void RaiseCanExecuteChanged()
        {
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// The check order matters. First, a missing predicate means executable. Next, a live or
        /// static predicate is invoked. Otherwise the result is false.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            if (_canExecute == null)
            {
                return true;
            }

            if (_canExecute.IsStatic || _canExecute.IsAlive)
            {
                // A null parameter cannot be unboxed to a value type, so the predicate gets
                // default(T) instead. For example, RelayCommand<int> with a null parameter tests
                // 0.
                if (parameter == null && typeof(T).IsValueType)
                {
                    return _canExecute.Execute(default(T));
                }

                return _canExecute.Execute((T)parameter);
            }

            return false;
        }

        public virtual void Execute(object parameter)
        {
            // A parameter that is not exactly T but implements IConvertible is converted with
            // Convert.ChangeType. For example, the string "5" becomes 5 for RelayCommand<int>.
            // Other parameters pass through unchanged to the casts below.
            object parameterToUse = parameter;
            if (parameter != null
                && parameter.GetType() != typeof(T))
            {
                if (parameter is IConvertible)
                {
                    parameterToUse = Convert.ChangeType(parameter, typeof(T), null);
                }
            }

            // The converted value, not the raw parameter, is what CanExecute sees, so the
            // predicate and the action receive the same argument.
            if (CanExecute(parameterToUse)
                && _execute != null
                && (_execute.IsStatic || _execute.IsAlive))
            {
                // A null argument becomes default(T) when T is a value type. When T is a reference
                // type, the cast simply yields null.
                if (parameterToUse == null)
                {
                    if (typeof(T).IsValueType)
                    {
                        _execute.Execute(default(T));
                    }
                    else
                    {
                        _execute.Execute((T)parameterToUse);
                    }
                }
                else
                {
                    _execute.Execute((T)parameterToUse);
                }
            }
        }
    }
}
