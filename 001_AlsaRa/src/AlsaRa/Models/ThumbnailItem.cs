using System;
using System.IO;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using SymeBex.Interfaces;
using System.Drawing.Imaging;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

#pragma warning disable 1591
/// <summary>
/// Contains a <see cref="FileInfo"/> with a <see cref="ImageSource"/> of size <see cref="ThumbWidth"/>x<see cref="ThumbHeight"/>
/// </summary>
public sealed class ThumbnailItem : ObservableObject
{
    readonly IDispatcher dispatcher;

    FileInfo _File;

    /// <summary>
    /// The <see cref="FileInfo"/> of the image
    /// </summary>
    public FileInfo File
    {
        get => _File;
        set => Set(nameof(File), ref _File, value);
    }

    ImageSource _ImageSource;

    /// <summary>
    /// The thumbnail of fixed size <see cref="ThumbWidth"/>x<see cref="ThumbHeight"/> of the image
    /// </summary>
    public ImageSource ImageSource
    {
        get => _ImageSource;
        set => Set(nameof(ImageSource), ref _ImageSource, value);
    }

    int _ThumbHeight;

    /// <summary>
    /// The height of the thumbnail of the image
    /// </summary>
    public int ThumbHeight
    {
        get => _ThumbHeight;
        set => Set(nameof(ThumbHeight), ref _ThumbHeight, value);
    }

    int _ThumbWidth;

    /// <summary>
    /// The width of the thumbnail of the image
    /// </summary>
    public int ThumbWidth
    {
        get => _ThumbWidth;
        set => Set(nameof(ThumbWidth), ref _ThumbWidth, value);
    }

    public ThumbnailItem(FileInfo file, int thumbWidth, int thumbHeight, IDispatcher dispatcher)
    {
        // The size is set before the file. ImageSource stays empty until AddThumbnailAsync runs.
        ThumbWidth = thumbWidth;
        ThumbHeight = thumbHeight;
        File = file;
        ImageSource = null;
        this.dispatcher = dispatcher;
    }

    public ThumbnailItem(string filePath, int thumbWidth, int thumbHeight, IDispatcher dispatcher)
        : this(new FileInfo(filePath.Replace('/', '\\')), thumbWidth, thumbHeight, dispatcher)
    { }

    /// <param name="filePath">Path of the image</param>
    /// <param name="dispatcher"><see cref="IDispatcher"/> used</param>
    public ThumbnailItem(string filePath, IDispatcher dispatcher)
        : this(filePath, thumbWidth: 110, thumbHeight: 80, dispatcher) { }

    /// <param name="file"><see cref="FileInfo"/></param>
    /// <param name="dispatcher"><see cref="IDispatcher"/> used</param>
    public ThumbnailItem(FileInfo file, IDispatcher dispatcher)
        : this(file, thumbWidth: 110, thumbHeight: 80, dispatcher) { }

    /// <summary>
    /// Constructor used to create default value
    /// </summary>
    /// <param name="dispatcher"><see cref="IDispatcher"/> used</param>
    public ThumbnailItem(IDispatcher dispatcher) : this(StringTable.Get(-126152121), thumbWidth: 110, thumbHeight: 80, dispatcher) { }

    /// <summary>
    /// Loads the image of the <paramref name="file"/> as the <see cref="ImageSource"/>, decoded at <see cref="ThumbWidth"/>
    /// </summary>
    /// <param name="file"><see cref="FileInfo"/> of the image</param>
    public async Task AddThumbnailAsync(FileInfo file)
    {
        // The file is decoded on a pool thread so the UI thread is not blocked.
        ImageSource image = await Task.Run(() =>
        {
            BitmapImage bitmap = new BitmapImage();
            bitmap.BeginInit();
            bitmap.UriSource = new Uri(file.FullName);
            // Only the width is fixed, so the height follows the image's aspect ratio: 1100x800
            // decodes to 110x80, and 1100x1100 to 110x110.
            bitmap.DecodePixelWidth = ThumbWidth;
            // OnLoad reads the whole file during EndInit, so the file is not held open afterwards.
            bitmap.CacheOption = BitmapCacheOption.OnLoad;
            bitmap.EndInit();
            // Freezing lets the bitmap created on the worker thread be used on the dispatcher's
            // thread.
            bitmap.Freeze();
            return bitmap;
        });
        // The property is set through the dispatcher so the change notification is raised on its
        // thread.
        dispatcher.Invoke(() => ImageSource = image);
    }
}
