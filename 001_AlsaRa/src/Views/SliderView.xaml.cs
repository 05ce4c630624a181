using System;
using Views;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.CodeDom.Compiler;
using SymeBex.SubCUI.Controls;
using System.Windows.Markup;
using System.Windows.Media.Effects;
using System.Windows.Media.Animation;

#pragma warning disable 1591

namespace Views {
    public sealed class SliderView : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        internal System.Windows.Controls.TextBlock ValueLabel;
        
        internal System.Windows.Controls.Slider ValueSlider;
        
        internal System.Windows.Controls.Button ResetButton;
        
        private bool _contentLoaded;
        
        public SliderView() {
            this.InitializeComponent();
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
            System.Uri resourceLocater = new System.Uri(ResourceKeyDecoder.Get(-126153533), System.UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocater);
        }
        
        [GeneratedCode("PresentationBuildTasks", "8.0.10.0")]
        [DebuggerNonUserCode()]
        internal System.Delegate CreateEventDelegate(System.Type delegateType, string handler) {
            return System.Delegate.CreateDelegate(delegateType, this, handler);
        }
        
        [GeneratedCode("PresentationBuildTasks", "8.0.10.0")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerNonUserCode()]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.ValueLabel = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 2:
            this.ValueSlider = ((System.Windows.Controls.Slider)(target));
            return;
            case 3:
            this.ResetButton = ((System.Windows.Controls.Button)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
