using System.Windows;

namespace Views
{
    /// <summary>
    /// Interaction logic for ShellWindow.xaml
    /// </summary>
    public sealed partial class ShellWindow : Window
    {
        public ShellWindow()
        {
            // Loads the XAML markup; this window has no code-behind logic of its own.
            InitializeComponent();
        }
    }
}
