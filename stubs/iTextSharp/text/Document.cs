// Replacement for iTextSharp 5 (iTextSharp.text), written from its caller FilesFolders.HTMLToPDF.
using System;
using System.Collections.Generic;
using iTextSharp.text.pdf;

namespace iTextSharp.text
{
    /// <summary>
    /// The text of a document, written to its PdfWriter's stream when the document closes.
    /// </summary>
    public class Document : IDisposable
    {
        private readonly List<string> lines = new List<string>();
        private bool open;

        public Document(PageSize pageSize, float marginLeft, float marginRight, float marginTop, float marginBottom)
        {
            this.PageSize = pageSize;
            this.MarginLeft = marginLeft;
            this.MarginRight = marginRight;
            this.MarginTop = marginTop;
            this.MarginBottom = marginBottom;
        }

        internal PageSize PageSize { get; }

        internal float MarginLeft { get; }

        internal float MarginRight { get; }

        internal float MarginTop { get; }

        internal float MarginBottom { get; }

        internal IReadOnlyList<string> Lines => this.lines;

        internal PdfWriter Writer { get; set; }

        public void Open()
        {
            this.open = true;
        }

        internal void Add(IEnumerable<string> text)
        {
            // This stub throws an InvalidOperationException, where iTextSharp throws a
            // DocumentException when content is added before Open.
            if (!this.open)
                throw new InvalidOperationException("The document is not open.");

            this.lines.AddRange(text);
        }

        public void Close()
        {
            if (!this.open)
                return;

            this.open = false;
            this.Writer?.Write(this);
        }

        public void Dispose() => this.Close();
    }
}
