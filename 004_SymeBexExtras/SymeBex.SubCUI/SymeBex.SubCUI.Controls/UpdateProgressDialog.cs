using System;
using System.Windows;
using System.Windows.Controls;

namespace SymeBex.SubCUI.Controls
{
    /// <summary>
    /// A window that shows a status text until the work it waits for is done.
    /// </summary>
    public class UpdateProgressDialog : Window
    {
        private readonly TextBlock statusBlock = new TextBlock();

        /// <param name="subscribe">Hooks the handler that closes the window to the event that ends the work.</param>
        public UpdateProgressDialog(Action<EventHandler> subscribe)
        {
            Content = statusBlock;
            SizeToContent = SizeToContent.WidthAndHeight;
            subscribe((sender, e) => Dispatcher.Invoke(Close));
        }

        public string StatusText
        {
            get => statusBlock.Text;
            set => statusBlock.Text = value;
        }
    }
}
