/*
 * A notifiable dialog contract that shows messages with either WPF MessageBoxButton or
 * SoldeNiaMessageBoxButtons choices and returns a MessageBoxResult. It has Show and ShowDialog
 * pairs, where the title defaults to "SoldeNia" and the buttons default to OK only for the
 * WPF-button overloads. An async method opens a dialog chosen by view-model name. The generic form
 * adds an Information value of type T.
 */
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using System.Windows;
using SymeBex.Helpers;

namespace SymeBex.Extras.Messaging.Interfaces
{
    public interface IDialogService : SymeBex.Messaging.Interfaces.INotifiable
    {
        MessageBoxResult Show(string message,
                          string title = "SoldeNia",
                          System.Windows.MessageBoxButton buttons = MessageBoxButton.OK);

        MessageBoxResult Show(string message,
                          string title,
                          SoldeNiaMessageBoxButtons buttons);

        /// <summary>
        /// Declares the same parameters as Show. Any difference in behaviour belongs to the
        /// implementation.
        /// </summary>
        MessageBoxResult ShowDialog(string message,
                         string title = "SoldeNia",
                         System.Windows.MessageBoxButton buttons = MessageBoxButton.OK);

        MessageBoxResult ShowDialog(string message,
                          string title,
                          SoldeNiaMessageBoxButtons buttons);

        Task ShowDialogAsync(string viewModelName);
    }

    /// <summary>
    /// Extends the base dialog contract with a read-only Information value of type T.
    /// </summary>
    public interface IDialogService<T> : IDialogService
    {
        // Provides a data item to the target view
        // before it opens.
        T Information { get; }
    }
}
