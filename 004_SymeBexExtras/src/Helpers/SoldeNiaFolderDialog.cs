using System;
using System.Windows;
using System.Windows.Forms;
using SymeBex.Extras.Interfaces;

namespace SymeBex.Extras.Helpers
{
    /// <summary>
    /// Wraps a WinForms FolderBrowserDialog rooted at My Computer.
    /// </summary>
    public class SoldeNiaFolderDialog : ISoldeNiaFolderDialog
    {
        private FolderBrowserDialog dialog;

        public SoldeNiaFolderDialog()
        {
            dialog = new FolderBrowserDialog();
            dialog.RootFolder = Environment.SpecialFolder.MyComputer;
        }

        public Environment.SpecialFolder RootFolder { get => dialog.RootFolder; set => dialog.RootFolder = value; }
        /// <summary>
        /// StartingPath and Path both map to SelectedPath: setting one changes the other, and after
        /// OK both hold the chosen folder.
        /// </summary>
        public string StartingPath { get => dialog.SelectedPath; set => dialog.SelectedPath = value; }
        public string Path { get => dialog.SelectedPath; set => dialog.SelectedPath = value; }

        //Have to wrap this call in AppDispatcher because of some weird UI bug with newer versions of Windows when using the FolderBrowserDialog
        public DialogResult ShowDialog() => AppDispatcher.Instance.Invoke(() => dialog.ShowDialog());
    }
}
