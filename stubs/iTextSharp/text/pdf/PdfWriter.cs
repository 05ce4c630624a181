// Replacement for iTextSharp 5 (iTextSharp.text.pdf), written from its caller FilesFolders.HTMLToPDF; PDFsharp writes the PDF.
using System.Collections.Generic;
using System.IO;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;

namespace iTextSharp.text.pdf
{
    /// <summary>
    /// Writes a document's lines to a stream as a PDF, laid out on its pages.
    /// </summary>
    public class PdfWriter
    {
        private readonly Stream os;

        static PdfWriter()
        {
            GlobalFontSettings.FontResolver ??= new SystemFontResolver();
        }

        private PdfWriter(Stream os)
        {
            this.os = os;
        }

        public static PdfWriter GetInstance(Document document, Stream os)
        {
            var writer = new PdfWriter(os);
            document.Writer = writer;
            return writer;
        }

        internal void Write(Document document)
        {
            using (var pdf = new PdfDocument())
            {
                // Every line is drawn in one fixed font, Arial at 10 points, whereas iTextSharp
                // draws each element in its own font, with Helvetica at 12 points as its default.
                var font = new XFont("Arial", 10);
                double width = document.PageSize.Width - document.MarginLeft - document.MarginRight;
                double bottom = document.PageSize.Height - document.MarginBottom;
                double lineHeight = font.GetHeight();
                XGraphics gfx = this.AddPage(pdf, document);
                double y = document.MarginTop;

                foreach (string line in document.Lines)
                {
                    foreach (string row in Wrap(line, gfx, font, width))
                    {
                        if (y + lineHeight > bottom)
                        {
                            gfx.Dispose();
                            gfx = this.AddPage(pdf, document);
                            y = document.MarginTop;
                        }

                        gfx.DrawString(row, font, XBrushes.Black, new XPoint(document.MarginLeft, y), XStringFormats.TopLeft);
                        y += lineHeight;
                    }
                }

                gfx.Dispose();
                pdf.Save(this.os, true);
            }
        }

        private XGraphics AddPage(PdfDocument pdf, Document document)
        {
            PdfPage page = pdf.AddPage();
            page.Width = XUnit.FromPoint(document.PageSize.Width);
            page.Height = XUnit.FromPoint(document.PageSize.Height);
            return XGraphics.FromPdfPage(page);
        }

        private static IEnumerable<string> Wrap(string line, XGraphics gfx, XFont font, double width)
        {
            string row = string.Empty;
            foreach (string word in line.Split(' '))
            {
                string longer = row.Length == 0 ? word : row + " " + word;
                if (row.Length > 0 && gfx.MeasureString(longer, font).Width > width)
                {
                    yield return row;
                    longer = word;
                }

                row = longer;
            }

            yield return row;
        }
    }
}
