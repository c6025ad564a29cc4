using System.Drawing.Imaging;

namespace ElviDex.Public.SdDtf.Writer
{
    internal class SdDtfSerializationOptions : ISdDtfSerializationOptionsReadWrite, ISdDtfSerializationOptionsReadOnly
    {
        public SdDtfSerializationOptions() : this(null) { }

        public SdDtfSerializationOptions(string copyright)
        {
            ImageFormat = ImageFormat.Png;
            ImageQuality = null;
            Rhino3dmVersion = 6;
            EnableBufferViewGzipCompression = true;

            Copyright = copyright;
        }

        
        /// <inheritdoc/>
        public ImageFormat ImageFormat { get; set; }
        
        /// <inheritdoc/>
        public long? ImageQuality { get; set; }
        
        /// <inheritdoc/>
        public ImageCodecInfo ImageEncoder { get; set; }
        
        /// <inheritdoc/>
        public EncoderParameters ImageEncoderParams { get; set; }
        
        /// <inheritdoc/>
        public int Rhino3dmVersion { get; set; }
        
        /// <inheritdoc/>
        public bool EnableBufferViewGzipCompression { get; set; }
        
        /// <inheritdoc/>
        public ISdtfFileInfo FileInfo { get; private set; }
        
        /// <inheritdoc/>
        public string Copyright { get; private set; }
        
        /// <summary>
        /// FileInfo has no constructor argument and stays null until this is called.
        /// </summary>
        public void SetFileInfo(ISdtfFileInfo fileInfo)
        {
            FileInfo = fileInfo;
        }
    }
}
