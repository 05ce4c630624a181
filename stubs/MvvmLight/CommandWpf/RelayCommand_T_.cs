// Replacement for MvvmLightLibs (GalaSoft.MvvmLight), written from its callers in AlsaRa and SymeBex.Extras.
using System;

namespace GalaSoft.MvvmLight.CommandWpf
{
    /// <summary>
    /// The RelayCommand&lt;T&gt; the WPF views bind to; it works as GalaSoft.MvvmLight.Command.RelayCommand&lt;T&gt; does.
    /// </summary>
    public class RelayCommand<T> : GalaSoft.MvvmLight.Command.RelayCommand<T>
    {
        public RelayCommand(Action<T> execute, bool keepTargetAlive = false) : base(execute, keepTargetAlive)
        {
        }

        public RelayCommand(Action<T> execute, Func<T, bool> canExecute, bool keepTargetAlive = false) : base(execute, canExecute, keepTargetAlive)
        {
        }
    }
}
