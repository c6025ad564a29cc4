using System.IO;
using ElviDex.Public.Geometry;
using ElviDex.Public.Misc;

namespace ElviDex.Public.Assets
{
    public interface IAsset
    {
        Stream Stream { get; }
        string ContentType { get; }
        string PreferredFileEnding { get; }
        IPropertyList Properties { get; }
    }

    public interface IAssetGeometry : IAsset
    {
        IBoundingBox BoundingBox { get; }
    }

    /// <summary>
    /// Creates assets. The parameter names equal the constructor parameter names, and each method
    /// resolves the component by its return type.
    /// </summary>
    public interface IAssetTypedFactory
    {
        IAsset CreateAsset(Stream stream, string contentType, string preferredFileEnding);
        IAssetBitmap CreateAssetBitmap(System.Drawing.Image image, string contentType, string preferredFileEnding, int quality);
        IAssetGeometry CreateAssetGeometry(Stream stream, IBoundingBox boundingBox, string contentType, string preferredFileEnding);
        IAssetGeometry CreateAssetGeometry(Stream stream, IBoundingBox boundingBox, string contentType, string preferredFileEnding, IPropertyList properties);
        void Release(IAsset asset);
    }

    /// <summary>
    /// A stream with its content type and preferred file ending. The producers hand over streams
    /// positioned at their end, so the stream is rewound here.
    /// </summary>
    public class Asset : IAsset
    {
        public Asset(Stream stream, string contentType, string preferredFileEnding)
        {
            if (stream.CanSeek)
                stream.Seek(0, SeekOrigin.Begin);
            Stream = stream;
            ContentType = contentType;
            PreferredFileEnding = preferredFileEnding;
            Properties = new PropertyList();
        }

        public Stream Stream { get; private set; }
        public string ContentType { get; private set; }
        public string PreferredFileEnding { get; private set; }
        public IPropertyList Properties { get; protected set; }
    }

    /// <summary>
    /// A geometry asset: an asset with the bounding box of its geometry.
    /// </summary>
    public class AssetGeometry : Asset, IAssetGeometry
    {
        public AssetGeometry(Stream stream, IBoundingBox boundingBox, string contentType, string preferredFileEnding)
            : base(stream, contentType, preferredFileEnding)
        {
            BoundingBox = boundingBox;
        }

        public AssetGeometry(Stream stream, IBoundingBox boundingBox, string contentType, string preferredFileEnding, IPropertyList properties)
            : this(stream, boundingBox, contentType, preferredFileEnding)
        {
            Properties = properties;
        }

        public IBoundingBox BoundingBox { get; private set; }
    }
}
