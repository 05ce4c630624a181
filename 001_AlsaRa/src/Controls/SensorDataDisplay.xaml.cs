using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.ComponentModel;

namespace AlsaRa.Controls
{
    public sealed class SensorDataDisplay : UserControl, System.Windows.Markup.IComponentConnector
    {
        private bool contentLoaded;

        public static readonly DependencyProperty CellWidthProperty
                    = DependencyProperty.Register(StringTable.Get(-126152889), typeof(int), typeof(SensorDataDisplay)
                                    , new PropertyMetadata(1));
        public static readonly DependencyProperty DataFontSizeProperty
                    = DependencyProperty.Register(StringTable.Get(-126152841), typeof(int), typeof(SensorDataDisplay)
                                    , new PropertyMetadata(13));
        public static readonly DependencyProperty LabelFontSizeProperty
                    = DependencyProperty.Register(StringTable.Get(-126152936), typeof(int), typeof(SensorDataDisplay)
                                    , new PropertyMetadata(13));

        public SensorDataDisplay()
        {
            InitializeComponent();
        }

        public int CellWidth
        {
            get => (int)GetValue(CellWidthProperty);
            set => SetValue(CellWidthProperty, value);
        }
        public int DataFontSize
        {
            get => (int)GetValue(DataFontSizeProperty);
            set => SetValue(DataFontSizeProperty, value);
        }
        public int LabelFontSize
        {
            get => (int)GetValue(LabelFontSizeProperty);
            set => SetValue(LabelFontSizeProperty, value);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "8.0.10.0")]
        public void InitializeComponent()
        {
            if (this.contentLoaded)
            {
                return;
            }
            this.contentLoaded = true;
            System.Uri resourceLocater = new System.Uri(StringTable.Get(-126152948), System.UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocater);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "8.0.10.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            this.contentLoaded = true;
        }
    }
}
