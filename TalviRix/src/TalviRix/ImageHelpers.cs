/*
 * Converts a GDI+ Bitmap to a WPF BitmapImage by encoding it as PNG into a memory stream and
 * decoding it from there.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Media.Imaging;

namespace TalviRix
{
	public static class ImageHelpers
	{
		public static BitmapImage ToImageSource(this Bitmap bitmap)
		{
			using (var memory = new MemoryStream())
			{
				bitmap.Save(memory, ImageFormat.Png);
				// Save leaves the position at the end of the stream, so it is rewound before the
				// image reads it.
				memory.Position = 0;

				var bitmapImage = new BitmapImage();
				bitmapImage.BeginInit();
				bitmapImage.StreamSource = memory;
				// OnLoad reads the whole stream during EndInit, so the image still works after the
				// using block disposes the stream.
				bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
				bitmapImage.EndInit();

				return bitmapImage;
			}
		}
	}
}
