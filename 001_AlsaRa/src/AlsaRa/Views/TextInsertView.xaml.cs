/*
 * Inserts the selected snippet into the text box that last reported its caret through
 * EditBoxModifyIndex, at the remembered caret position. It starts with sourceTextBox and index 0,
 * and afterwards places the caret after the insertion and refocuses the box.
 */
using System.Windows;
using System.Windows.Controls;
using SymeBex.Extensions;

namespace Views
{
    /// <summary>
    /// Interaction logic for TextInsertView.xaml
    /// </summary>
    public sealed partial class TextInsertView : UserControl
    {
        int focusedCaretIndex = 0;
        TextBox focusedTextBox;
        public TextInsertView()
        {
            InitializeComponent();
            focusedTextBox = sourceTextBox;
        }

        private void ButtonInsertParam_Click(object sender, RoutedEventArgs e)
        {
            if (snippetSelector.SelectedValue == null)
                return;
            // Clamping keeps a stale index inside the text: index 12 in a 5-character text inserts
            // at 5.
            int nPos = focusedCaretIndex.Clamp<int>(0, focusedTextBox.Text.Length);
            focusedTextBox.Text = focusedTextBox.Text.Insert(nPos, snippetSelector.SelectedValue.ToString());
            nPos += snippetSelector.SelectedValue.ToString().Length;
            focusedTextBox.CaretIndex = nPos;
            focusedTextBox.Focus();
        }

        private void EditBoxModifyIndex(object sender, RoutedEventArgs e)
        {
            // The caret recorded here is the insert point used later by ButtonInsertParam_Click.
            TextBox textBox = sender as TextBox;
            focusedTextBox = textBox;
            focusedCaretIndex = textBox.CaretIndex;
        }
    }
}
