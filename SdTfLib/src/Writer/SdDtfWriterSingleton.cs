using ElviDex.Public.SdDtf.Factory;
using System.IO;

namespace ElviDex.Public.SdDtf.Writer
{

    /// <summary>
    /// The singleton instance of the SdDtf writer
    /// </summary>
    public class SdDtfWriterSingleton : ISdDtfWriter
    {
        /// <summary>
        /// Created lazily from ComponentFactory on first use, so ComponentFactory must be set
        /// before any overload without explicit options is called.
        /// </summary>
        private ISdDtfSerializationOptionsReadOnly _serializationOptions;
        public ISdDtfComponentFactory ComponentFactory { private get; set; }

        /// <summary>
        /// Instance's of <see cref="ISdDtfSerializationOptionsReadOnly"/>.
        /// The getter will create a new <see cref="ISdDtfSerializationOptionsReadOnly"/> if it's empty.
        /// </summary>
        private ISdDtfSerializationOptionsReadOnly SerializationOptions 
        {
            get 
            {
                if (_serializationOptions == null)
                {
                    _serializationOptions = ComponentFactory.CreateSerializationOptions();
                }

                return _serializationOptions;
            }
        }

        /// <summary>
        /// The generator name that is used in the sdtf files
        /// </summary>
        public string GeneratorName { get => "ElviDexSdtfWriter"; }

        /// <summary>
        /// Create a sdtf file stream based on the given parameters
        /// </summary>
        /// <param name="asset">The SdDtf assets that should be serialized</param>
        /// <param name="factory">An instance of the <see cref="ISdDtfComponentFactory"/> that is used to create components of the asset</param>
        /// <param name="options">A <see cref="ISdDtfSerializationOptionsReadOnly"/> instance that configures the serialization</param>
        /// <returns>A stream instance that result of the serialization. The Stream position will be set to 0</returns>
        public Stream CreateStream(ISdDtfAsset asset, ISdDtfComponentFactory factory, ISdDtfSerializationOptionsReadOnly options)
        {
            // The whole file is held in memory; it is rewound so callers can read it from the
            // start.
            MemoryStream outStream = new MemoryStream();
            this.WriteToStream(asset, factory, options, outStream);
            outStream.Seek(0, SeekOrigin.Begin);
            return outStream;
        }

        /// <summary>
        /// Create a sdtf file stream based on the given parameters
        /// </summary>
        /// <param name="asset">The SdDtf assets that should be serialized</param>
        /// <returns>A stream instance that result of the serialization. The Stream position will be set to 0</returns>
        public Stream CreateStream(ISdDtfAsset asset)
        {
            return CreateStream(asset, ComponentFactory, SerializationOptions);
        }
        
        /// <summary>
        /// Write an SdDtfAsset instance to the filePath given.
        /// </summary>
        /// <param name="asset">The SdDTf assets that should be serialized</param>
        /// <param name="filePath">The output file path</param>
        /// <returns>The total filesize</returns>
        public long WriteToFile(ISdDtfAsset asset, string filePath)
        {
            return WriteToFile(asset, ComponentFactory, SerializationOptions, filePath);
        }

        /// <summary>
        /// Write an SdDtfAsset instance to the filePath given.
        /// </summary>
        /// <param name="asset">The SdDTf assets that should be serialized</param>
        /// <param name="factory">An instance of the <see cref="ISdDtfComponentFactory"/> that is used to create components of the asset</param>
        /// <param name="options">A <see cref="ISdDtfSerializationOptionsReadOnly"/> instance that configures the serialization</param>
        /// <param name="filePath">The output file path</param>
        /// <returns>The total filesize</returns>
        public long WriteToFile(
            ISdDtfAsset asset,
            ISdDtfComponentFactory factory,
            ISdDtfSerializationOptionsReadOnly options,
            string filePath
        )
        {
            // FileMode.Create truncates any existing file at the path.
            using (FileStream outStream = File.Open(filePath, FileMode.Create))
            {
                return WriteToStream(asset, factory, options, outStream);
            }
        }

        /// <summary>
        /// Write an SdDtfAsset to the given out out stream.
        /// </summary>
        /// <param name="asset">The SdDtf assets that should be serialized</param>
        /// <param name="factory">An instance of the <see cref="ISdDtfComponentFactory"/> that is used to create components of the asset</param>
        /// <param name="options">A <see cref="ISdDtfSerializationOptionsReadOnly"/> instance that configures the serialization</param>
        /// <param name="outStream">The output stream</param>
        /// <returns>The amount of bytes written.</returns>
        public long WriteToStream(
            ISdDtfAsset asset,
            ISdDtfComponentFactory factory,
            ISdDtfSerializationOptionsReadOnly options,
            Stream outStream
        )
        {
            // Create the file info
            var fileInfo = factory.CreateFileInfo(GeneratorName, options.Copyright);

            // Create the binary output
            Stream chunkStream = asset.CreateBinarySdDtf(options, factory, fileInfo);

            // The length is taken before the copy, so the return value is the asset stream's total
            // size, independent of where outStream was positioned.
            var outStreamLength = chunkStream.Length;

            // Reset stream position
            chunkStream.Seek(0, SeekOrigin.Begin);

            // Writes at outStream's current position and leaves it at the end; outStream is not
            // flushed or closed here.
            chunkStream.CopyTo(outStream);
            return outStreamLength;
        }
    }
}
