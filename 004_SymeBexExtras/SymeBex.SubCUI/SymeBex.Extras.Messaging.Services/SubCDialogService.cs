using System.Threading.Tasks;
using System.Windows;
using SymeBex.Extras.Messaging.Interfaces;
using SymeBex.Helpers;
using SymeBex.Messaging.Models;

namespace SymeBex.Extras.Messaging.Services
{
    /// <summary>
    /// Shows messages in message boxes, and the Dialog messages MessageIOC hands it.
    /// </summary>
    public class SubCDialogService : IDialogService
    {
        public MessageBoxResult Show(string message, string title = "SoldeNia", MessageBoxButton buttons = MessageBoxButton.OK)
            => MessageBox.Show(message, title, buttons);

        public MessageBoxResult Show(string message, string title, SoldeNiaMessageBoxButtons buttons)
            => Show(message, title, (MessageBoxButton)buttons);

        public MessageBoxResult ShowDialog(string message, string title = "SoldeNia", MessageBoxButton buttons = MessageBoxButton.OK)
            => Application.Current?.MainWindow is Window owner && owner.IsVisible ? MessageBox.Show(owner, message, title, buttons) : MessageBox.Show(message, title, buttons);

        public MessageBoxResult ShowDialog(string message, string title, SoldeNiaMessageBoxButtons buttons)
            => ShowDialog(message, title, (MessageBoxButton)buttons);

        public Task ShowDialogAsync(string viewModelName)
            => Application.Current.Dispatcher.InvokeAsync(() => ShowDialog(viewModelName)).Task;

        public void Receive(object sender, NotifyEventArgs e)
            => Application.Current?.Dispatcher.InvokeAsync(() => ShowDialog(e.Message));
    }
}
