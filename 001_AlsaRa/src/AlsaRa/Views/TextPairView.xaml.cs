using System.Windows.Controls;

namespace Views
{
    /// <summary>
    /// Interaction logic for TextPairView.xaml
    /// </summary>
    public sealed partial class TextPairView : UserControl
    {
        public TextPairView()
        {
            // Loads the XAML markup; this view has no code-behind logic of its own.
            InitializeComponent();
        }
    }
}
