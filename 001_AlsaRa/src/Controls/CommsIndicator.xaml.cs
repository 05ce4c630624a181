using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.ComponentModel;


namespace Views
{
    public sealed class ComponentView : UserControl, System.Windows.Markup.IComponentConnector
    {
        private bool contentLoaded;

        public ComponentView()
        {
            InitializeComponent();
        }

        [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "8.0.10.0")]
        [System.Diagnostics.DebuggerNonUserCode]
        public void InitializeComponent()
        {
            if (this.contentLoaded)
            {
                return;
            }
            this.contentLoaded = true;
            Uri resourceLocator = new Uri(ResourceKeyDecoder.Get(-126155684), UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocator);
        }

        [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "8.0.10.0")]
        [System.Diagnostics.DebuggerNonUserCode]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            contentLoaded = true;
        }
    }
}
