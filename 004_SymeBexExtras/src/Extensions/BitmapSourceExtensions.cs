/*
 * Image helpers for WPF bitmaps: one redraws a bitmap onto a new fixed-size canvas inside a
 * margin, the other encodes a bitmap as PNG bytes.
 */
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace SymeBex.Extras.Extensions
{
    public static class BitmapSourceExtensions
    {
        public static BitmapSource CreateResizedImage(this BitmapSource source, int width, int height, int margin)
        {
            // The image is stretched into the area inside the margin on every side, so aspect
            // ratio is not kept; e.g. 100×100 with margin 10 draws an 80×80 image at (10,10).
            var rect = new Rect(margin, margin, width - margin * 2, height - margin * 2);

            DrawingGroup drawingGroup = new DrawingGroup();
            RenderOptions.SetBitmapScalingMode(drawingGroup, BitmapScalingMode.HighQuality);
            
            drawingGroup.Children.Add(new ImageDrawing(source, rect));

            DrawingVisual drawingVisual = new DrawingVisual();
            using (DrawingContext drawingContext = drawingVisual.RenderOpen())
                drawingContext.DrawDrawing(drawingGroup);

            // Rendered at 96 DPI, so the pixel size equals width × height.
            var resizedImage = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Default);
            resizedImage.Render(drawingVisual);

            return BitmapFrame.Create(resizedImage);
        }

        public static byte[] GetBytesFromBitmapSource(this BitmapSource source)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                PngBitmapEncoder encoder = new PngBitmapEncoder();
                BitmapFrame frame = BitmapFrame.Create(source);
                encoder.Frames.Add(frame);
                encoder.Save(stream);
                // ToArray copies the whole stream regardless of its position.
                return stream.ToArray();
            }
        }
    }
}
