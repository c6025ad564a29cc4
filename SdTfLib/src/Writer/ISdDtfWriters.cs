/*
 * Declares the write side of sdTF. A writer turns an asset into a new stream, a file or a given
 * stream, using a component factory and serialization options; shorter overloads take neither. A
 * serialization context carries the asset, options, factory and file info to each part as it
 * writes its JSON. Options come in a read-only view and a read-write view of the same settings.
 */
using System.Drawing.Imaging;
using System.IO;
using ElviDex.Public.SdDtf.Factory;

namespace ElviDex.Public.SdDtf.Writer
{
    public interface ISdDtfSerializationContext
    {
        ISdDtfAsset Asset { get; }
        ISdDtfSerializationOptionsReadOnly Options { get; }
        ISdDtfComponentFactory ComponentFactory { get; }
        ISdtfFileInfo FileInfo { get; }
    }

    public interface ISdDtfSerializationOptionsReadOnly
    {
        /// <summary>Format of images written into buffers; PNG when neither it nor an encoder is set.</summary>
        ImageFormat ImageFormat { get; }
        long? ImageQuality { get; }
        /// <summary>Used together with ImageEncoderParams, ahead of ImageFormat.</summary>
        ImageCodecInfo ImageEncoder { get; }
        EncoderParameters ImageEncoderParams { get; }
        int Rhino3dmVersion { get; }
        bool EnableBufferViewGzipCompression { get; }
        ISdtfFileInfo FileInfo { get; }
        /// <summary>Written to the asset block of the file; left out when null.</summary>
        string Copyright { get; }
    }

    public interface ISdDtfSerializationOptionsReadWrite : ISdDtfSerializationOptionsReadOnly
    {
        new ImageFormat ImageFormat { get; set; }
        new long? ImageQuality { get; set; }
        new ImageCodecInfo ImageEncoder { get; set; }
        new EncoderParameters ImageEncoderParams { get; set; }
        new int Rhino3dmVersion { get; set; }
        new bool EnableBufferViewGzipCompression { get; set; }
        void SetFileInfo(ISdtfFileInfo fileInfo);
    }

    public interface ISdDtfWriter
    {
        string GeneratorName { get; }
        Stream CreateStream(ISdDtfAsset asset);
        Stream CreateStream(ISdDtfAsset asset, ISdDtfComponentFactory factory, ISdDtfSerializationOptionsReadOnly options);
        /// <summary>
        /// The file and stream writes return a long, while CreateStream returns the stream itself.
        /// </summary>
        long WriteToFile(ISdDtfAsset asset, string filePath);
        long WriteToFile(ISdDtfAsset asset, ISdDtfComponentFactory factory, ISdDtfSerializationOptionsReadOnly options, string filePath);
        long WriteToStream(ISdDtfAsset asset, ISdDtfComponentFactory factory, ISdDtfSerializationOptionsReadOnly options, Stream outStream);
    }
}
