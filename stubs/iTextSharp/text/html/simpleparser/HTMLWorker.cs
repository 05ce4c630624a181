// Replacement for iTextSharp 5 (iTextSharp.text.html.simpleparser), written from its caller FilesFolders.HTMLToPDF.
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;

namespace iTextSharp.text.html.simpleparser
{
    /// <summary>
    /// Adds the text of HTML to a document: one line per heading, paragraph, break or table row, the cells of a row side by side.
    /// </summary>
    public class HTMLWorker
    {
        private readonly Document document;
        private readonly List<string> lines = new List<string>();

        public HTMLWorker(Document document)
        {
            this.document = document;
        }

        public void StartDocument()
        {
            this.lines.Clear();
        }

        public void Parse(TextReader reader)
        {
            string text = Regex.Replace(reader.ReadToEnd(), @"\s+", " ");
            text = Regex.Replace(text, @"<br\s*/?>|</(p|div|h\d|tr|table)>", "\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"</t[dh]>", "   ", RegexOptions.IgnoreCase);
            text = WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]*>", string.Empty));

            foreach (string line in text.Split('\n'))
                this.lines.Add(line.Trim());
        }

        public void EndDocument()
        {
            this.document.Add(this.lines);
            this.lines.Clear();
        }

        public void Close()
        {
            this.lines.Clear();
        }
    }
}
