using System;
using Views;
using System.Diagnostics;
using System.Windows;
using System.ComponentModel;
using System.Windows.Controls;
using SymeBex.SubCUI.Controls;
using System.CodeDom.Compiler;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;

#pragma warning disable 1591

namespace Views {
    public sealed class NetworkAddressView : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        internal SymeBex.SubCUI.Controls.IPAddressBox FirstAddressBox;
        
        internal SymeBex.SubCUI.Controls.IPAddressBox SecondAddressBox;
        
        internal SymeBex.SubCUI.Controls.IPAddressBox ThirdAddressBox;
        
        internal SymeBex.SubCUI.Controls.IPAddressBox FourthAddressBox;
        
        private bool _contentLoaded;
        
        public NetworkAddressView() {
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
            System.Uri resourceLocater = new System.Uri(ResourceKeyDecoder.Get(-126153382), System.UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocater);
        }
        
        [GeneratedCode("PresentationBuildTasks", "8.0.10.0")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerNonUserCode()]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.FirstAddressBox = ((SymeBex.SubCUI.Controls.IPAddressBox)(target));
            return;
            case 2:
            this.SecondAddressBox = ((SymeBex.SubCUI.Controls.IPAddressBox)(target));
            return;
            case 3:
            this.ThirdAddressBox = ((SymeBex.SubCUI.Controls.IPAddressBox)(target));
            return;
            case 4:
            this.FourthAddressBox = ((SymeBex.SubCUI.Controls.IPAddressBox)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
