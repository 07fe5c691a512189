using System.IO;
using System.Windows.Media.Imaging;

namespace NetUtility.Imaging
{
    /// <summary>
    /// Converts GDI+ bitmaps to WPF image sources.
    /// </summary>
    public static class Bitmap
    {
        /// <summary>
        /// The bitmap is copied as PNG and loaded at once, and the result is frozen, so the source
        /// bitmap may be disposed afterwards and the image used on any thread.
        /// </summary>
        public static BitmapSource GetBitmapImage(System.Drawing.Bitmap bitmap)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                stream.Position = 0;
                BitmapImage bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.StreamSource = stream;
                bitmapImage.EndInit();
                bitmapImage.Freeze();
                return bitmapImage;
            }
        }
    }
}
