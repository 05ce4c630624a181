using System;
using Views;
using System.IO;
using System.Diagnostics;
using System.Windows;
using System.ComponentModel;
using System.Windows.Controls;
using System.CodeDom.Compiler;
using System.Windows.Markup;
using System.Windows.Media.Effects;
using System.Windows.Media.Animation;

#pragma warning disable 1591

namespace Views {
    public sealed class ManualView : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        private bool _contentLoaded;
        
        public ManualView() {
            this.InitializeComponent();
        }
        
        private void ManualButton_Click(object sender, RoutedEventArgs e) {
            if (System.IO.File.Exists(ResourceKeyDecoder.Get(-126154032)))
            {
                Process.Start(ResourceKeyDecoder.Get(-126154032));
            }
            else
            {
                MessageBox.Show(ResourceKeyDecoder.Get(-126154047));
            }
        }
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [GeneratedCode("PresentationBuildTasks", "8.0.10.0")]
        [DebuggerNonUserCode()]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri(ResourceKeyDecoder.Get(-126154006), System.UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocater);
        }
        
        [GeneratedCode("PresentationBuildTasks", "8.0.10.0")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerNonUserCode()]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
