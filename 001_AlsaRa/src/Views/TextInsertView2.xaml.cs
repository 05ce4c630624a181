using System;
using Views;
using System.Diagnostics;
using System.Windows;
using System.ComponentModel;
using System.Windows.Controls;
using System.CodeDom.Compiler;
using System.Windows.Markup;
using SymeBex.Extensions;

#pragma warning disable 1591

namespace Views {
    
    
    public sealed class TextInsertView2 : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        private System.Windows.Controls.TextBox activeTextBox;
        
        private int caretIndex;
        
        internal System.Windows.Controls.TextBox FirstTextBox;
        
        internal System.Windows.Controls.TextBox SecondTextBox;
        
        internal System.Windows.Controls.ComboBox SnippetSelector;
        
        internal System.Windows.Controls.Button InsertButton;
        
        internal System.Windows.Controls.ComboBox TemplateSelector;
        
        private bool _contentLoaded;
        
        public TextInsertView2() {
            this.InitializeComponent();
            this.activeTextBox = this.FirstTextBox;
        }
        
        private void TextBox_LostFocus(object sender, RoutedEventArgs e) {
            var textBox = sender as TextBox;
            this.activeTextBox = textBox;
            this.caretIndex = textBox.CaretIndex;
        }
        
        private void InsertButton_Click(object sender, RoutedEventArgs e) {
            if (this.SnippetSelector.SelectedValue == null) {
                return;
            }
            int index = Numbers.Clamp(this.caretIndex, 0, this.activeTextBox.Text.Length);
            var textBox = this.activeTextBox;
            textBox.Text = textBox.Text.Insert(index, this.SnippetSelector.SelectedValue.ToString());
            index += this.SnippetSelector.SelectedValue.ToString().Length;
            textBox.CaretIndex = index;
            textBox.Focus();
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
            System.Uri resourceLocater = new System.Uri(ResourceKeyDecoder.Get(-126156724), System.UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocater);
        }
        
        [GeneratedCode("PresentationBuildTasks", "8.0.10.0")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerNonUserCode()]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.FirstTextBox = ((System.Windows.Controls.TextBox)(target));
            this.FirstTextBox.LostFocus += new System.Windows.RoutedEventHandler(this.TextBox_LostFocus);
            return;
            case 2:
            this.SecondTextBox = ((System.Windows.Controls.TextBox)(target));
            this.SecondTextBox.LostFocus += new System.Windows.RoutedEventHandler(this.TextBox_LostFocus);
            return;
            case 3:
            this.SnippetSelector = ((System.Windows.Controls.ComboBox)(target));
            return;
            case 4:
            this.InsertButton = ((System.Windows.Controls.Button)(target));
            this.InsertButton.Click += new System.Windows.RoutedEventHandler(this.InsertButton_Click);
            return;
            case 5:
            this.TemplateSelector = ((System.Windows.Controls.ComboBox)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
