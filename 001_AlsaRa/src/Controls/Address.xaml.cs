using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.ComponentModel;

namespace AlsaRa.Controls
{
    public class Address : UserControl, System.Windows.Markup.IComponentConnector
    {
        private bool _contentLoaded;

        public static readonly DependencyProperty IsActiveProperty = DependencyProperty.Register(StringTable.Get(-126142106)
                                                            , typeof(bool)
                                                            , typeof(Address)
                                                            , new PropertyMetadata(false));

        public Address()
        {
            InitializeComponent();
        }

        public event EventHandler Close;
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Close?.Invoke(this, EventArgs.Empty);
        }

        public bool IsActive
        {
            get => (bool)GetValue(IsActiveProperty);
            set => SetValue(IsActiveProperty, value);
        }
        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "8.0.10.0")]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            Uri resourceLocater = new Uri(StringTable.Get(-126142185), UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocater);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "8.0.10.0")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            if (connectionId == 1)
            {
                ((System.Windows.Controls.Primitives.ButtonBase)(target)).Click += new System.Windows.RoutedEventHandler(this.Close_Click);
                return;
            }
            this._contentLoaded = true;
        }
    }
}
