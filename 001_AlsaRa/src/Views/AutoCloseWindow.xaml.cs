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
using SymeBex.SoldeNiaLive.Helper;
using System.Windows.Threading;
using SymeBex.SubCUI.Controls;

#pragma warning disable 1591

namespace Views {
    public sealed class AutoCloseWindow : SymeBex.SubCUI.Controls.SoldeNiaWindow, System.Windows.Markup.IComponentConnector {
        
        private bool _contentLoaded;
        
        public AutoCloseWindow(System.TimeSpan timeout) {
            this.InitializeComponent();
            var processingTimer = new DispatcherTimer {Interval = timeout};
            processingTimer.Tick += ((object sender, EventArgs e) => 
            {
                this.Close();
            });
            this.Closed += (sender, e) => processingTimer.Stop();
            processingTimer.Start();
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
            System.Uri resourceLocater = new System.Uri(ResourceKeyDecoder.Get(-126153124), System.UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocater);
        }
        
        [DebuggerNonUserCode()]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [GeneratedCode("PresentationBuildTasks", "8.0.10.0")]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
