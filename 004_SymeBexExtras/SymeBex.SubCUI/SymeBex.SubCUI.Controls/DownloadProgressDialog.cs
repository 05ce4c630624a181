using System.Windows;

namespace SymeBex.SubCUI.Controls
{
    /// <summary>
    /// The window that shows a download in progress.
    /// </summary>
    public class DownloadProgressDialog : Window
    {
    }
}
