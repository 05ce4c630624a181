using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using SymeBex.Extras.IOC;
using SymeBex.Extras.Messaging.Interfaces;
using SymeBex.Helpers;
using SymeBex.Messaging.Models;
using SymeBex.SubCUI.Controls;

namespace SymeBex.Extras.Messaging.Services
{
    /// <summary>
    /// Shows messages in message boxes, and the Dialog messages MessageIOC hands it;
    /// a view model named to it, made by the container, in a window that shows it through the data template for its type.
    /// </summary>
    public class SubCDialogService : IDialogService
    {
        public MessageBoxResult Show(string message, string title = "SoldeNia", MessageBoxButton buttons = MessageBoxButton.OK)
            => MessageBox.Show(message, title, buttons);

        public MessageBoxResult Show(string message, string title, SoldeNiaMessageBoxButtons buttons)
            => Show(message, title, (MessageBoxButton)buttons);

        /// <summary>
        /// Uses the main window as owner only while it is visible; otherwise the box has no owner.
        /// </summary>
        public MessageBoxResult ShowDialog(string message, string title = "SoldeNia", MessageBoxButton buttons = MessageBoxButton.OK)
            => Application.Current?.MainWindow is Window owner && owner.IsVisible ? MessageBox.Show(owner, message, title, buttons) : MessageBox.Show(message, title, buttons);

        public MessageBoxResult ShowDialog(string message, string title, SoldeNiaMessageBoxButtons buttons)
            => ShowDialog(message, title, (MessageBoxButton)buttons);

        /// <summary>
        /// Creates, through SimpleIoc, the first application-assembly type whose simple name
        /// matches; the returned task faults if none does, and completes when the window closes.
        /// </summary>
        public Task ShowDialogAsync(string viewModelName)
            => Application.Current.Dispatcher.InvokeAsync(() => new SoldeNiaWindow
            {
                SizeToContent = SizeToContent.WidthAndHeight,
                Content = SimpleIoc.Default.CreateInstance(Application.Current.GetType().Assembly.GetTypes().First(t => t.Name == viewModelName))
            }.ShowDialog()).Task;

        /// <summary>
        /// Queued on the UI thread; nothing happens when there is no application.
        /// </summary>
        public void Receive(object sender, NotifyEventArgs e)
            => Application.Current?.Dispatcher.InvokeAsync(() => ShowDialog(e.Message));
    }
}
