using System;
using Views;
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
    public sealed class StrobeView : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        public static readonly DependencyProperty ShowStrobeProperty = System.Windows.DependencyProperty.Register(ResourceKeyDecoder.Get(-126155056), typeof(bool), typeof(StrobeView), new PropertyMetadata(true));
        
        private bool _contentLoaded;
        
        public StrobeView() {
            this.InitializeComponent();
        }
        
        /// <summary>
        /// Flag to be bound to show the strobe visual.
        /// </summary>
        public bool ShowStrobe {
            get {
                return ((bool)(this.GetValue(StrobeView.ShowStrobeProperty)));
            }
            set {
                this.SetValue(StrobeView.ShowStrobeProperty, value);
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
            System.Uri resourceLocater = new System.Uri(ResourceKeyDecoder.Get(-126155069), System.UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocater);
        }
        
        [DebuggerNonUserCode()]
        [GeneratedCode("PresentationBuildTasks", "8.0.10.0")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
