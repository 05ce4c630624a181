using System;
using Views;
using System.Diagnostics;
using System.Windows;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.CodeDom.Compiler;
using System.Windows.Markup;
using System.Windows.Media.Effects;
using System.Windows.Media.Animation;
using System.Threading;
using System.Net.NetworkInformation;
using SymeBex.SoldeNiaLive;
using SymeBex.Zeroconf;

#pragma warning disable 1591

namespace Views {
    public sealed class ModeSelectionView : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        private System.EventHandler changedHandler;
        
        internal System.Windows.Controls.ComboBox ModeSelector;
        
        private bool _contentLoaded;
        
        public ModeSelectionView() {
            this.InitializeComponent();
        }
        
        public void AddChangedHandler(System.EventHandler value) {
            System.EventHandler current = this.changedHandler;
            System.EventHandler expected;
            do {
                expected = current;
                System.EventHandler updated = ((System.EventHandler)(System.Delegate.Combine(expected, value)));
                current = System.Threading.Interlocked.CompareExchange(ref this.changedHandler, updated, expected);
            }
            while (!ReferenceEquals(current, expected));
        }
        
        public void RemoveChangedHandler(System.EventHandler value) {
            System.EventHandler current = this.changedHandler;
            System.EventHandler expected;
            do {
                expected = current;
                System.EventHandler updated = ((System.EventHandler)(System.Delegate.Remove(expected, value)));
                current = System.Threading.Interlocked.CompareExchange(ref this.changedHandler, updated, expected);
            }
            while (!ReferenceEquals(current, expected));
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
            System.Uri resourceLocater = new System.Uri(ResourceKeyDecoder.Get(-126156280), System.UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocater);
        }
        
        [GeneratedCode("PresentationBuildTasks", "8.0.10.0")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerNonUserCode()]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.ModeSelector = ((System.Windows.Controls.ComboBox)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
