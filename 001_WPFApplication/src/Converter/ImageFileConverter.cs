using System;
using System.Globalization;
using System.IO;
using System.Windows.Data;

namespace WPFApplication.Converter
{
    /// <summary>
    /// Reads the image file at the bound path into memory, so the file is not kept open and a
    /// replaced file is read anew. A missing file gives no image.
    /// </summary>
    public class ImageFileConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string path = (string)value;
            if (!File.Exists(path))
                return null;
            using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(new MemoryStream(File.ReadAllBytes(path))))
                return NetUtility.Imaging.Bitmap.GetBitmapImage(bitmap);
        } //end Convert

        /// <summary>
        /// The image is not written back to the file.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        } //end ConvertBack
    } //end ImageFileConverter
} //end WPFApplication.Converter
