using System;
using Views;
using System.Diagnostics;
using System.Windows;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.CodeDom.Compiler;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media.Effects;
using System.Windows.Media.Animation;

#pragma warning disable 1591

namespace Views {
    public sealed class AddEntryView : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        public static readonly DependencyProperty IsAddClickedProperty = DependencyProperty.Register(ResourceKeyDecoder.Get(-126155883), typeof(bool), typeof(AddEntryView), new PropertyMetadata(false));
        
        internal System.Windows.Controls.TextBox EntryTextBox;
        
        private bool _contentLoaded;
        
        public AddEntryView() {
            this.InitializeComponent();
        }
        
        public bool IsAddClicked {
            get {
                return ((bool)(this.GetValue(AddEntryView.IsAddClickedProperty)));
            }
            set {
                this.SetValue(AddEntryView.IsAddClickedProperty, value);
            }
        }
        
        private void AddBtn_Click(object sender, RoutedEventArgs e) {
            IsAddClicked = !IsAddClicked;
            if (IsAddClicked) {
                EntryTextBox.Text = string.Empty;
                EntryTextBox.Focus();
            }
        }
        
        private void OnKeyPressed(object sender, KeyEventArgs e) {
            if (e.Key == Key.Enter) {
                IsAddClicked = false;
            }
        }
        
        private void EntryTextBox_LostFocus(object sender, RoutedEventArgs e) {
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
            System.Uri resourceLocater = new System.Uri(ResourceKeyDecoder.Get(-126155898), System.UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocater);
        }
        
        [GeneratedCode("PresentationBuildTasks", "8.0.10.0")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerNonUserCode()]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.AddBtn_Click);
            return;
            case 2:
            this.EntryTextBox = ((System.Windows.Controls.TextBox)(target));
            this.EntryTextBox.LostFocus += new System.Windows.RoutedEventHandler(this.EntryTextBox_LostFocus);
            this.EntryTextBox.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(this.OnKeyPressed);
            return;
            case 3:
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.AddBtn_Click);
            return;
            case 4:
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.AddBtn_Click);
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
