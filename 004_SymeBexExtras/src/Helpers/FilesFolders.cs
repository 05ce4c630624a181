/*
 * Static file and folder helpers for a desktop app: checking a video's duration through the
 * Windows shell, opening folders in Explorer, file and folder pickers, and exporting dive records.
 * Dive records are dictionaries keyed by the six column names used below; DiveToHTML produces HTML
 * that HTMLToPDF can render to an A4 PDF, while DiveToCSV produces quoted CSV text. The picker
 * methods follow the Try pattern, returning false and leaving the out value empty or null when the
 * user cancels.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using Microsoft.Win32;
using SymeBex.Extras.Messaging.Interfaces;
using SymeBex.Extras.Interfaces;
using SymeBex.Extensions;
using iTextSharp.text.html.simpleparser;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace SymeBex.Extras.Helpers
{
    public static class FilesFolders
    {
        public static bool CheckVideoLength(FileInfo videoFile, TimeSpan expectedLength, out TimeSpan actualLength, double tolerance = 0.05)
        {
            // actualLength stays zero whenever the duration can't be read or parsed.
            actualLength = TimeSpan.FromSeconds(0);

            try
            {
                // Late-bound COM through dynamic, so member names are resolved only at run time;
                // any failure lands in the catch and returns false.
                var shell = Type.GetTypeFromProgID("Shell.Application");

                dynamic objShell = Activator.CreateInstance(shell);
                var objFolder = objShell.NameSpace(videoFile.DirectoryName);
                var objFolderItem = objFolder.ParseName(videoFile.Name);
                
                // The detail comes back as text and must parse as a TimeSpan; any other text falls
                // through to return false.
                if(TimeSpan.TryParse(objFolder.GetDetailsOf(objFolderItem, 27),out TimeSpan length))
                {
                    actualLength = TimeSpan.FromSeconds(Math.Round(length.TotalSeconds, 1));
                    // Rounded to a tenth of a second, then compared with a window proportional to
                    // the expected length: expected 60 s at tolerance 0.05 allows 3 s either way,
                    // so 62.4 s passes and 63.5 s fails.
                    return (actualLength - expectedLength).Duration() <= TimeSpan.FromSeconds(expectedLength.TotalSeconds * tolerance);
                }
            }
            catch { return false; }

            return false;
        }

        public static void OpenExplorer(string directory, IDialogService dialog)
        {
            try
            {
                // Only the drive root is checked, through the Exists extension; a missing folder
                // on an existing drive is created below before opening.
                if (new DriveInfo(Path.GetPathRoot(directory)).Exists())
                {
                    if (!Directory.Exists(directory))
                        Directory.CreateDirectory(directory);

                    // UseShellExecute lets the shell open the folder path with its default
                    // handler.
                    Process.Start(new ProcessStartInfo(directory) { UseShellExecute = true });
                }
                else
                    dialog?.Show("The drive doesn't exist, please choose an existing drive.", "SoldeNia", MessageBoxButton.OK);
            }
            catch { dialog?.Show("Could not open directory. Is it valid?", "SoldeNia", MessageBoxButton.OK); }
        }

        /// <summary>
        /// Open a file selection dialog to select multiple files.
        /// </summary>
        /// <param name="files">List of Files selected. If multiple files are not selected list will contains one file.</param>
        /// <param name="initialDirectory">Initial directory dialog should open in.</param>
        /// <param name="filter">File type filters. i.e. JPEG|*.jpg,*.jpeg|RAW|*.cr2,*.cr3</param>
        /// <returns>**TRUE** if at least one file was selected, else **FALSE**</returns>
        public static bool TrySelectMultipleFiles(out IList<FileInfo> files, string initialDirectory = "", string filter = "")
        {
            var dialog = new OpenFileDialog()
            {
                //if initialDirectory doesn't exist then initialDirectory will deafult to "C:\"
                InitialDirectory = (Directory.Exists(initialDirectory) ? initialDirectory : "C:\\"),
                //If no filter is set, filter will default to "All File(*.*)|*.*"
                Filter = !string.IsNullOrEmpty(filter)
                                         ? filter
                                         : "All Files (*.*)|*.*",
                Multiselect = true
            };

            // files is always assigned a list, left empty on cancel, so callers can iterate it
            // without a null check.
            files = new List<FileInfo>();

            if (dialog.ShowDialog() == true)
            {
                // FileNames holds every selected path, one entry when a single file was picked.
                foreach (var file in dialog.FileNames)
                {
                    files.Add(new FileInfo(file));
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Open a file selection dialog to select one file.
        /// </summary>
        /// <param name="file">If file is successfully selected, file will be set as non-null.</param>
        /// <param name="initialDirectory">Initial directory dialog should open in.</param>
        /// <param name="filter">File type filters. i.e. JPEG|*.jpg,*.jpeg|RAW|*.cr2,*.cr3</param>
        /// <returns>**TRUE** if file was selected, else **FALSE**</returns>
        public static bool TrySelectFile(out FileInfo file, string initialDirectory = "", string filter = "")
        {
            var dialog = new OpenFileDialog()
            {
                //if initialDirectory doesn't exist then initialDirectory will deafult to "C:\"
                InitialDirectory = Directory.Exists(initialDirectory) ? initialDirectory : "C:\\",
                //If no filter is set, filter will default to "All File(*.*)|*.*"
                Filter = !string.IsNullOrEmpty(filter)
                                         ? filter
                                         : "All Files (*.*)|*.*",
            };

            if (dialog.ShowDialog() == true)
            {
                file = new FileInfo(dialog.FileName);
                return true;
            }
            else
            {
                // Out parameters must be set on every path; null signals that nothing was chosen.
                file = null;
                return false;
            }
        }

        public static bool TrySelectDirectory(out DirectoryInfo directory, string startingPath = "")
        {
            // In this wrapper StartingPath and Path both map to the same selected-path property of
            // the folder dialog.
            var dialog = new SoldeNiaFolderDialog();

            // Path.GetDirectoryName takes the parent of startingPath, so passing C:\a\b.txt opens
            // the dialog at C:\a.
            if (SymeBex.Helpers.FilesFolders.IsPathValid(startingPath, false))
                dialog.StartingPath = Path.GetDirectoryName(startingPath);

            // Compared against the WinForms DialogResult, unlike the nullable bool of
            // OpenFileDialog above.
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                directory = new DirectoryInfo(dialog.Path);
                return true;
            }
            else
            {   
                directory = null;
                return false;
            }
        }

        /// <summary>
        /// Renders HTML into an A4 PDF with 30-point margins on every side, replacing any file
        /// already at path.
        /// </summary>
        public static void HTMLToPDF(string html, string path)
        {
            TextReader reader = new StringReader(html);
            // Disposing the Document closes it, which finishes the PDF output.
            using (var doc = new Document(PageSize.A4, 30f, 30f, 30f, 30f))
            {
                // The writer must be attached before Open so that the parsed content is written to
                // the file stream.
                PdfWriter writer = PdfWriter.GetInstance(doc, new FileStream(path, FileMode.Create));
                var worker = new HTMLWorker(doc);
                doc.Open();
                worker.StartDocument();
                worker.Parse(reader);
                worker.EndDocument();
                worker.Close();
            }
        }

        /// <summary>
        /// Each dictionary must hold the keys Title, Description, RecordingTime, DateTime,
        /// EventType and IsAnomaly; a missing key throws from the indexer. Values are concatenated
        /// into the markup as given.
        /// </summary>
        public static string DiveToHTML(IEnumerable<IDictionary<string, string>> dives)
        {
            string html = string.Empty;
            // Light grey background for the header row and the signature label cells.
            string color = "bgcolor=\"#E5E4E2\"";
            
            html += "<div><h1>SoldeNia Dive Log</h1></div><br/>";

            //Table Header
            html += "<table style=\"width:100%\" border=\"1\"><tr " + color + "><td width=\"12%\">Title</td>" +
                                                                   "<td width=\"40%\">Description</td>" +
                                                                   "<td width=\"12%\">Recording Time</td>" +
                                                                   "<td width=\"12%\">Date/Time</td>" +
                                                                   "<td width=\"12%\">Event Type</td>" +
                                                                   "<td width=\"12%\">IsAnomaly</td></tr>";
            // One table row per record, in enumeration order.
            foreach (var ch in dives)
            {
                html += "<tr><td>" + ch["Title"] + "</td><td>" + ch["Description"] + "</td><td>" +
                    ch["RecordingTime"] + "</td><td>" + ch["DateTime"] + "</td><td>" +
                        ch["EventType"] + "</td><td>" + ch["IsAnomaly"] + "</td></tr>";
            }
            // The dive table is closed before a separate two-row table with empty Supervisor and
            // CoPilot cells is appended for sign-off.
            html += "</table><br/>";

            //Table Signatures
            html += "<table style=\"width:100%; position:absolute; bottom:0;\" border=\"1\">\r\n" +
                        "                        <tr><td " + color + " width=\"15%\">Supervisor</td>" + "<td></td></tr>\r\n" +
                        "                        <tr><td " + color + " width=\"15%\">CoPilot</td>" + "<td></td></tr></table>";

            return html;
        }

        public static string DiveToCSV(IEnumerable<IDictionary<string, string>> dives)
        {
            // Header names match the dictionary keys read below.
            var csv = "Title,Description,RecordingTime,DateTime,EventType,IsAnomaly" + Environment.NewLine;

            foreach (var entry in dives)
            {
                // Every field is wrapped in quotes with inner quotes doubled, so commas and quotes
                // survive: He said "hi" becomes "He said ""hi""". A null value becomes an empty
                // quoted field.
                csv += string.Join(",", new[] { entry["Title"], entry["Description"], entry["RecordingTime"],
                    entry["DateTime"], entry["EventType"], entry["IsAnomaly"] }.Select(field => "\"" + field?.Replace("\"", "\"\"") + "\"")) +
                    Environment.NewLine;
            }
            return csv;
        }
    }
}
