// Replacement for iTextSharp 5 (iTextSharp.text), written from its caller FilesFolders.HTMLToPDF.
namespace iTextSharp.text
{
    /// <summary>
    /// A page's size in points.
    /// </summary>
    public class PageSize
    {
        /// <summary>
        /// Unlike iTextSharp, where PageSize.A4 is a Rectangle with public Width and Height, A4
        /// here is a PageSize whose size is visible only inside the stub; both measure 595 by 842
        /// points.
        /// </summary>
        public static readonly PageSize A4 = new PageSize(595f, 842f);

        private PageSize(float width, float height)
        {
            this.Width = width;
            this.Height = height;
        }

        internal float Width { get; }

        internal float Height { get; }
    }
}
