// Part of the replacement for iTextSharp 5 (iTextSharp.text.pdf): the font PdfWriter gives PDFsharp.
using System;
using System.IO;
using System.Linq;
using PdfSharp.Fonts;

namespace iTextSharp.text.pdf
{
    /// <summary>
    /// Resolves every typeface to one sans-serif font file of this machine: Arial on Windows, DejaVu Sans (Debian's fonts-dejavu-core) elsewhere.
    /// </summary>
    internal class SystemFontResolver : IFontResolver
    {
        private static readonly string[] Files =
        {
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Fonts), "arial.ttf"),
            "/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf",
        };

        public FontResolverInfo ResolveTypeface(string familyName, bool bold, bool italic)
        {
            string file = Files.FirstOrDefault(File.Exists);
            if (file == null)
                throw new FileNotFoundException("No font for the PDF: " + string.Join(" or ", Files));

            return new FontResolverInfo(file);
        }

        public byte[] GetFont(string faceName) => File.ReadAllBytes(faceName);
    }
}
