/*
 * A user control with a ShowTitle dependency property, true by default, so the value can be bound
 * or styled from XAML.
 */
using System.Windows;
using System.Windows.Controls;
using SymeBex.Extensions;
namespace Views
{
    public sealed partial class TitleVisibilityView : UserControl
    {
        /// <summary>
        /// Registered without a change callback, so setting it only stores the value for bindings
        /// to read.
        /// </summary>
        public static readonly DependencyProperty ShowTitleProperty = DependencyProperty.Register(
            "ShowTitle",
            typeof(bool),
            typeof(TitleVisibilityView),
            new PropertyMetadata(true));
        public bool ShowTitle
        {
            get
            {
                return (bool)GetValue(ShowTitleProperty);
            }
            set
            {
                SetValue(ShowTitleProperty, value);
            }
        }
        public TitleVisibilityView()
        {
            InitializeComponent();
        }
    }
}
