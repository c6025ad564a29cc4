/*
 * Builds an image asset by encoding the image into a new in-memory stream before the base Asset
 * constructor runs. The encoder is chosen from the exact content type string.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace ElviDex.Public.Assets
{
    public interface IAssetBitmap : IAsset
    {
    }

    /// <summary>
    /// An image asset: the image encoded in the format of the content type (PNG when the type
    /// names no image format), JPEG at the given quality.
    /// </summary>
    public class AssetBitmap : Asset, IAssetBitmap
    {
        /// <summary>
        /// Encode has to be static because it runs inside the base constructor call, before this
        /// instance exists; quality is used only for JPEG.
        /// </summary>
        public AssetBitmap(Image image, string contentType, string preferredFileEnding, int quality)
            : base(Encode(image, contentType, quality), contentType, preferredFileEnding)
        {
        }

        private static Stream Encode(Image image, string contentType, int quality)
        {
            var stream = new MemoryStream();
            // The match is exact and case-sensitive, so "image/JPEG" or "image/png" both fall
            // through to the PNG default.
            switch (contentType)
            {
                case "image/jpeg":
                    // First throws if no JPEG encoder is installed. Quality is passed as a long
                    // encoder parameter, for example 80 for quality 80.
                    var codec = ImageCodecInfo.GetImageEncoders().First(c => c.FormatID == ImageFormat.Jpeg.Guid);
                    var parameters = new EncoderParameters(1);
                    parameters.Param[0] = new EncoderParameter(Encoder.Quality, (long)quality);
                    image.Save(stream, codec, parameters);
                    break;
                case "image/bmp":
                    image.Save(stream, ImageFormat.Bmp);
                    break;
                case "image/gif":
                    image.Save(stream, ImageFormat.Gif);
                    break;
                case "image/tiff":
                    image.Save(stream, ImageFormat.Tiff);
                    break;
                default:
                    image.Save(stream, ImageFormat.Png);
                    break;
            }
            // After saving, the stream sits at its end; the Asset base constructor rewinds
            // seekable streams before storing them.
            return stream;
        }
    }
}
