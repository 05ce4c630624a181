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
            System.EventHandler handler = this.changedHandler;
            System.EventHandler handler2;
            do {
                handler2 = handler;
                System.EventHandler handler3 = ((System.EventHandler)(System.Delegate.Combine(handler2, value)));
                handler = System.Threading.Interlocked.CompareExchange(ref this.changedHandler, handler3, handler2);
            }
            while (!ReferenceEquals(handler, handler2));
        }
        
        public void RemoveChangedHandler(System.EventHandler value) {
            System.EventHandler handler = this.changedHandler;
            System.EventHandler handler2;
            do {
                handler2 = handler;
                System.EventHandler handler3 = ((System.EventHandler)(System.Delegate.Remove(handler2, value)));
                handler = System.Threading.Interlocked.CompareExchange(ref this.changedHandler, handler3, handler2);
            }
            while (!ReferenceEquals(handler, handler2));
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
            System.Uri resourceLocater = new System.Uri(ResourceKeyDecoder.agp(-126156280), System.UriKind.Relative);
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
