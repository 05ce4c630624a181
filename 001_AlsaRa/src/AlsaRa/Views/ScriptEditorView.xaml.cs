/*
 * Tracks whether the script text differs from a baseline. _modifiedText holds the baseline, and
 * each text change compares the box against it and raises IsScriptModified through
 * PropertyChanged. When the bound ScriptViewModel raises DeviceChanged, DeviceUpdated or
 * ModifiedJsonChanged, the baseline is refreshed and the flag cleared. The revert button copies
 * the baseline back into the box.
 */
using GalaSoft.MvvmLight.Command;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using SymeBex.SubCUI;

namespace Views
{
    /// <summary>
    /// Interaction logic for ScriptEditorView.xaml
    /// </summary>
    public sealed partial class ScriptEditorView : UserControl, INotifyPropertyChanged
    {
        private bool _IsScriptModified = false;
        public bool IsScriptModified
        {
            get => _IsScriptModified;
            set
            {
                 // Notifies only on a real change, e.g. typing a character then deleting it raises
                 // true once and false once.
                 if (_IsScriptModified == value) return;
                _IsScriptModified = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsScriptModified"));
            }
        }


        private bool _isDownLoadMode = false;
        private string _modifiedText = "";

        public event PropertyChangedEventHandler PropertyChanged;

        public ScriptEditorView()
        {
            DataContextChanged += ScriptEditorView_DataContextChanged;
            InitializeComponent();
        }

        private void RevertButton_Click(object sender, RoutedEventArgs e)
        {
            // Setting Text raises TextChanged, which finds the text equal to the baseline and
            // clears IsScriptModified.
            scriptTextBox.Text = _modifiedText;
        }

        private void executingScriptLines_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            (sender as ListBox).ScrollIntoView((sender as ListBox).SelectedItem);
        }
        private void scriptTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!_isDownLoadMode)
                IsScriptModified = scriptTextBox.Text != _modifiedText;
        }

        private void ScriptEditorView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The three handlers move from the old view model to the new one, so only the current
            // view model resets the baseline.
            ScriptViewModel old = e.OldValue as ScriptViewModel;
            if (old != null)
            {
                old.DeviceChanged -= OnDeviceUpdated;
                old.DeviceUpdated -= OnDeviceUpdated;
                old.ModifiedJsonChanged -= OnDeviceUpdated;
            }
            ScriptViewModel current = this.DataContext as ScriptViewModel;
            if (current != null)
            {
                current.DeviceChanged += OnDeviceUpdated;
                current.DeviceUpdated += OnDeviceUpdated;
                current.ModifiedJsonChanged += OnDeviceUpdated;
            }
        }

        private void OnDeviceUpdated(object sender, System.EventArgs e)
        {
            // Whatever the box holds when the event fires becomes the new baseline.
            _modifiedText = scriptTextBox.Text;
            IsScriptModified = false;
        }
    }
}
