using System.Windows.Controls;

namespace Views
{
    /// <summary>
    /// Interaction logic for BlankPanelView.xaml
    /// </summary>
    public sealed partial class BlankPanelView : UserControl
    {
        public BlankPanelView ()
        {
            // Loads the XAML markup; this view has no code-behind logic of its own.
            InitializeComponent();
        }
    }
}
