/*
 * Turns a System.Drawing Bitmap into a WPF BitmapFrame by encoding it as PNG into memory and
 * decoding that stream. Anything that is not a Bitmap converts to null, and the conversion works
 * in one direction only.
 */
namespace TormeTo.UI
{
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Globalization;
    using System.IO;
    using System.Windows.Data;
    using System.Windows.Media.Imaging;

    /// <summary>
    /// Shows the view models' System.Drawing bitmaps (app images, image parameters) in WPF images.
    /// </summary>
    public class BitmapSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is Bitmap bitmap))
                return null;
            var stream = new MemoryStream();
            bitmap.Save(stream, ImageFormat.Png);
            stream.Position = 0;
            // OnLoad decodes the whole image right away, so the frame does not depend on the
            // stream being read later.
            return BitmapFrame.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
