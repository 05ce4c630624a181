using System.Windows.Forms;

namespace SymeBex.Extras.Interfaces
{
    /// <summary>
    /// Inerface to expose a custom FolderBrowserDialog
    /// </summary>
    public interface ISoldeNiaFolderDialog
    {
        /// <summary>
        /// Shows the DialogForm
        /// </summary>
        /// <returns></returns>
        DialogResult ShowDialog();

        /// <summary>
        /// Path to the directory
        /// </summary>
        string Path { get; }

        /// <summary>
        /// Sets the starting path for the dialog box
        /// </summary>
        string StartingPath { get; set; }
    }
}
