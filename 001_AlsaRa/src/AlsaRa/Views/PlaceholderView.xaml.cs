using System.Windows.Controls;

namespace Views
{
    /// <summary>
    /// Interaction logic for PlaceholderView.xaml
    /// </summary>
    public sealed partial class PlaceholderView : UserControl
    {
        public PlaceholderView ()
        {
            // Loads the XAML markup; this view has no code-behind logic of its own.
            InitializeComponent();
        }
    }
}
