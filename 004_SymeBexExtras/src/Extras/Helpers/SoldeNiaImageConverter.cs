/*
 * Converts a raw DNG file to a System.Drawing.Bitmap. It runs dcraw.exe from the current directory
 * on a GUID-named copy, reads the TIFF that dcraw writes with the WPF TIFF decoder, and re-encodes
 * the first frame through an in-memory BMP. Both temporary files are deleted along the way.
 */
using System.Drawing;
using System.IO;
using System.Windows.Media.Imaging;
using System.Diagnostics;

namespace SymeBex.Extras.Helpers
{
    public static class SoldeNiaImageConverter
    {
        public static Bitmap DNGToBitmap(FileInfo file)
        {
            if (!file.Exists)
            {
                throw new System.ArgumentException("FIle doesn't even exist!!");
            }

            ProcessStartInfo start = new ProcessStartInfo
            {
                CreateNoWindow = true,
                WindowStyle = ProcessWindowStyle.Hidden,
                UseShellExecute = false,
                Verb = "runas"
            };
            var unique = System.Guid.NewGuid();
            //Copy local file to bin folder
            var uniqueFile = unique.ToString()+".dng";
            // The copy sits in the current directory under a GUID name, so dcraw's output lands at
            // the predictable name <guid>.tiff, which is opened below.
            File.Copy(file.FullName,uniqueFile,overwrite: true);
            start.Arguments = "-T -w -h -o 0 " + unique.ToString()+".dng";
            start.FileName = "./dcraw.exe";
            try
            {
                using var convert = System.Diagnostics.Process.Start(start);
                convert.WaitForExit();
            }
            finally
            {
                // The input copy is removed even if dcraw fails to start. The TIFF is deleted only
                // after a successful decode.
                File.Delete(unique.ToString() + ".dng");
            }
            BitmapSource renderedImage;
            using (var stream = new FileStream(unique.ToString() + ".tiff", FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                //The default OnDemand cache option retains access to the stream until the image is needed.
                //With CacheOption set to OnLoad, the stream is closed after the image is loaded.
                TiffBitmapDecoder tiffDecoder = new TiffBitmapDecoder(
                    stream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
                renderedImage = tiffDecoder.Frames[0];
            }
            File.Delete(unique.ToString() + ".tiff");
            return BitmapFromSource(renderedImage);
            

        }




        /// <summary>
        /// Encodes the frame as BMP into memory and loads it as a Bitmap. A Bitmap built from a
        /// stream needs that stream for its whole life, so the copy made on the next line detaches
        /// it before the MemoryStream is disposed.
        /// </summary>
        static System.Drawing.Bitmap BitmapFromSource(BitmapSource bitmapsource)
        {
            //convert image format
            System.Drawing.Bitmap bitmap;
            using (MemoryStream outStream = new MemoryStream())
            {
                BitmapEncoder enc = new BmpBitmapEncoder();
                enc.Frames.Add(BitmapFrame.Create(bitmapsource));
                enc.Save(outStream);
                using (var image = new System.Drawing.Bitmap(outStream))
                    bitmap = new System.Drawing.Bitmap(image);
                
                
            }
            return (bitmap);

        }
    }
}
