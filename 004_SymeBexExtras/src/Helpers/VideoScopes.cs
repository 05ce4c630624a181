/*
 * Builds video scope images from a GDI+ Bitmap: a luma histogram and an RGB parade. GenerateScope
 * picks the generator, and GetSize reports the parade's output size so callers can size a target
 * before generating. Both generators read pixels one at a time with GetPixel, so cost grows with
 * the full source resolution.
 */
using System.Drawing;

namespace SymeBex.Extras.Helpers
{
    public static class VideoScopes
    {
        /// <summary>
        /// Also sets the parade's horizontal compression and, through AddColor, the brightness step
        /// per hit; 4 gives a quarter-width panel per channel and a step of 4.
        /// </summary>
        private const int divider = 4;
        //Constant value: modify to change saturation/colour warning threshold.
        
        private static Bitmap GenerateLumaHistogram(Bitmap image, bool invert, int outputWidth = 192,int outputHeight = 108)
        {
            // Full alpha, so the bars are drawn opaque.
            int alpha = 255;
            //Creates empty array and accumulates pixel information.
            int[] intensityLevels = new int[256];
            int largest = 0;
            int calculatedOutputHeight;
            
            for (var x = 0;x < image.Width; x++)
            {
                for (var y = 0; y < image.Height; y++)
                {
                    // Intensity is the plain average of R, G and B, always 0–255, so it indexes
                    // the 256 bins directly.
                    int intensity = (image.GetPixel(x, y).R + image.GetPixel(x, y).G + image.GetPixel(x, y).B) / 3;
                    
                    intensityLevels[intensity]++;

                    // largest tracks the tallest bin so every bar can be scaled against it.
                    if (intensityLevels[intensity] > largest)
                    {
                        largest = intensityLevels[intensity];
                    }

                }
            }
            
            calculatedOutputHeight = outputHeight;
            // Ten extra rows leave a 5-pixel band below the bars' baseline and 5 pixels above the
            // tallest bar.
            Bitmap histogram = new Bitmap(outputWidth, calculatedOutputHeight + 10);
            
            //Create graphics object for drawing on to image.
            using (Graphics canvas = Graphics.FromImage(histogram))
            {
                for (int x = 0; x < outputWidth; x++)
                {
                    // Columns sample the bins by truncation: with width 192, x = 96 gives 96 ×
                    // 1.328 ≈ 127.5, so bin 127 is read; bins falling between samples are skipped.
                    float lookup = x * (255 / (float)outputWidth);
                    
                    // The tallest bin scales to 1 and draws a bar of the full outputHeight.
                    float yProportion = (float)intensityLevels[(int)lookup] / (float)largest;

                    Pen pen = new Pen(Color.FromArgb(alpha, 0, 0, 0));

                    // invert switches the bar colour from black to white.
                    if (invert)
                    {
                        pen = new Pen(Color.FromArgb(alpha, 255, 255, 255));
                    }

                    // Bars grow upward from a baseline 5 pixels above the bottom edge.
                    canvas.DrawLine(pen,
                        new Point(x, histogram.Height - 5),
                        new Point(x, histogram.Height - 5 - (int)(yProportion * calculatedOutputHeight)));
                }
            }

            return histogram;
        }

        public static System.Drawing.Size GetSize(Bitmap bmp, Scopes scopes)
        {
            switch (scopes)
            {
                case Scopes.RGBParade:
                    // Matches GenerateRGBParade with divider 4: width 1920 gives 480 × 3 = 1440
                    // columns and the fixed 266 rows.
                    return new System.Drawing.Size(bmp.Width / 4 * 3, 266);
            }
            // Any other scope reports a zero size.
            return new System.Drawing.Size(0, 0);

        }

        private static Bitmap GenerateRGBParade(Bitmap image, int divider)
        {
            
            // Three side-by-side panels for R, G and B, each width/divider wide; a width of 1922
            // with divider 4 gives panels of 480 and 1440 in total.
            var OutputWidth = (image.Width / divider) * 3;
            var widthDivided = image.Width / divider;

            // 266 rows leave room for row indices 0–255.
            Bitmap scope = new Bitmap(OutputWidth, 266);
            
            // Starts from black so AddColor brightens each cell from zero.
            FillWithColor(ref scope, Color.Black);
            
            for (var y = 0; y < image.Height; y++)
            {
                // Stops at widthDivided × divider, dropping leftover columns (the last 2 in the
                // 1922 example) that would spill past a panel.
                for (var x = 0; x < widthDivided * divider; x++)
                {                    
                    // The row is the channel's value, so 0 lands on the top row and 255 near the
                    // bottom; each hit brightens that cell, so frequent values glow brighter.
                    // Every divider source columns fold into one scope column.
                    scope.SetPixel((x / divider), image.GetPixel(x, y).R, AddColor(scope.GetPixel((x / divider), image.GetPixel(x, y).R), 'R', divider));
                    // The green panel is offset by one panel width.
                    scope.SetPixel((x / divider) + widthDivided, image.GetPixel(x, y).G, AddColor(scope.GetPixel((x / divider) + widthDivided, image.GetPixel(x, y).G), 'G', divider));
                    // The blue panel is offset by two panel widths.
                    scope.SetPixel((x / divider) + (widthDivided * 2), image.GetPixel(x, y).B, AddColor(scope.GetPixel((x / divider) + (widthDivided * 2), image.GetPixel(x, y).B), 'B', divider));

                }
            }
            return scope;
        }

        private static void FillWithColor(ref Bitmap image, Color color)
        {
            for (var x = 0; x < image.Width; x++)
            {
                for (var y = 0; y < image.Height; y++)
                {
                    image.SetPixel(x, y, color);
                }
            }
        }

        /// <summary>
        /// Brightens one scope cell for a hit on a channel: the channel rises by increment while
        /// the other two follow at a third of it, tinting the cell toward that channel's colour.
        /// Once the channel reaches whiteThreshold, the other two creep up by increment/4, moving
        /// the cell toward white.
        /// </summary>
        private static Color AddColor(Color original, char channel, int divider)
        {
            Color newVal = new Color();
            // Divider 4 gives increment 4 and threshold 251; divider 2 would give 8 and 247.
            int increment = (int)(4 * (4f / divider));
            int whiteThreshold = 255 - increment;
            int multiFactor = 3;
            switch (channel)
            {
                case 'R': 
                    if (original.R >= whiteThreshold && original.B < whiteThreshold)
                    {
                        newVal = Color.FromArgb(whiteThreshold, original.G + (increment / 4), original.B + (increment / 4));
                        return newVal;
                    }
                    else if (original.R < whiteThreshold)
                    {
                        // Example starting from black: (0,0,0) → (4,0,0) → (8,1,1) → (12,2,2).
                        newVal = Color.FromArgb(original.R + increment, (original.R / multiFactor), (original.R / multiFactor));
                        return newVal;
                    }
                    return original;
                case 'G':
                    if (original.G >= whiteThreshold && original.B < whiteThreshold)
                    {
                        newVal = Color.FromArgb(original.R + (increment / 4), whiteThreshold, original.B + (increment / 4));
                        return newVal;
                    }
                    else if (original.G < whiteThreshold)
                    {
                        newVal = Color.FromArgb((original.G / multiFactor), original.G + increment, (original.G / multiFactor));
                        return newVal;
                    }
                    return original;
                case 'B':
                    if (original.B >= whiteThreshold && original.R < whiteThreshold)
                    {
                        newVal = Color.FromArgb(original.R + (increment / 4), original.G + (increment / 4), whiteThreshold);
                        return newVal;
                    }
                    else if (original.B < whiteThreshold)
                    {
                        newVal = Color.FromArgb((original.B / multiFactor), (original.B / multiFactor), original.B + increment);
                        return newVal;
                    }
                    return original;
            }
            return original;
        }

        public static Bitmap GenerateScope(Bitmap bmp, Scopes scope)
        {
            switch (scope)
            {
                case Scopes.LumaHistogram:
                    // The histogram is always generated inverted, with white bars, at the default
                    // 192×108 size.
                    return GenerateLumaHistogram(bmp, true);
                case Scopes.RGBParade:
                    return GenerateRGBParade(bmp, divider);

            }
            // Any scope type not handled above returns null.
            return null;
        }
    }
}
