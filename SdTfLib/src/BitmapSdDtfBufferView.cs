/*
 * Wraps a GDI+ bitmap as a buffer view. On write, PrepareBuffer encodes the bitmap into a memory
 * stream with the encoder chosen from the serialization options, records the MIME type, and hands
 * the bytes to the component factory as a new buffer that the view covers from offset zero. On
 * read, the Bitmap property decodes the view's bytes on first access and keeps the result.
 * GetObjectInBufferView returns that one bitmap whatever id it is given.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ElviDex.Public.SdDtf.PrimitiveConverter;
using ElviDex.Public.SdDtf.Reader;
using ElviDex.Public.SdDtf.Writer;

namespace ElviDex.Public.SdDtf
{
    internal class BitmapSdDtfBufferView : SdDtfBufferView, IBitmapSdDtfBufferView
    {
        public BitmapSdDtfBufferView()
        {
        }

        public BitmapSdDtfBufferView(JObject content, ISdDtfDeserializationContext context) : base(content, context)
        {
        }

        public BitmapSdDtfBufferView(Bitmap bitmap)
        {
            _Bitmap = bitmap;
        }

        private Bitmap _Bitmap { get; set; }

        /// <summary>
        /// Only JPEG, PNG, TIFF, GIF and BMP are mapped; any other format throws ArgumentException,
        /// which aborts PrepareBuffer when the options name such a format.
        /// </summary>
        private string ImageFormatToContentType(ImageFormat format)
        {
            if (format == ImageFormat.Jpeg)
                return "image/jpeg";
            if (format == ImageFormat.Png)
                return "image/png";
            if (format == ImageFormat.Tiff)
                return "image/tif";
            if (format == ImageFormat.Gif)
                return "image/gif";
            if (format == ImageFormat.Bmp)
                return "image/bmp";

            throw new ArgumentException($"Image format not supported: {format}");
        }

        public override bool PrepareBuffer(ISdDtfSerializationContext serializationContext)
        {
            var stream = new MemoryStream();

            var options = serializationContext.Options;

            // A codec is used only when its parameters are also given. A codec without parameters
            // falls through to ImageFormat, and with neither set the image is written as PNG.
            if (options.ImageEncoder != null && options.ImageEncoderParams != null)
            {
                Bitmap.Save(stream, options.ImageEncoder, options.ImageEncoderParams);
                ContentType = options.ImageEncoder.MimeType;
            }
            else if (options.ImageFormat != null)
            {
                Bitmap.Save(stream, options.ImageFormat);
                ContentType = ImageFormatToContentType(options.ImageFormat);
            }
            else
            {
                var imageFormat = ImageFormat.Png;

                Bitmap.Save(stream, imageFormat);
                ContentType = ImageFormatToContentType(imageFormat);
            }

            Buffer = serializationContext.ComponentFactory.CreateBuffer(stream);
            ByteLength = Buffer.ByteLength;
            ByteOffset = 0;

            return true;
        }


        public Bitmap Bitmap
        {
            get
            {
                if (_Bitmap == null) _Bitmap = new Bitmap(GetBufferViewSubStream());

                return _Bitmap;
            }
        }


        public override object GetObjectInBufferView(string id)
        {
            return Bitmap;
        }
    }
}
