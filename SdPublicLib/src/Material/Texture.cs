using System;
using System.Drawing;
namespace ElviDex.Public.Material
{
    internal class Texture : ITexture, IEquatable<ITexture>
    {
        public Texture(Texture other)
        {
            // The Bitmap copy constructor gives the clone its own pixel data, independent of the
            // source.
            if (other.Bitmap != null)
                Bitmap = new Bitmap(other.Bitmap);
            Type = other.Type;
            Uri = other.Uri;
            Id = other.Id;
        }

        public Texture(Bitmap bitmap, TextureType type)
        {
            Bitmap = bitmap;
            // A bitmap texture gets a new GUID as its id, so two textures built from the same
            // bitmap never compare equal.
            Id = Guid.NewGuid().ToString();
            Type = type;
        }

        public Texture(string uri, bool expectAbsoluteUri, TextureType type)
        {
            // A malformed string throws UriFormatException here, before the scheme checks below.
            Uri = new Uri(uri, UriKind.RelativeOrAbsolute);
            if (expectAbsoluteUri && !HasAbsoluteUri)
                throw new ArgumentOutOfRangeException("uri", uri, "Requires an absolute https URI");
            // Relative URIs are accepted; an absolute URI must use http or https, despite what the
            // messages say.
            if (!HasValidUri)
                throw new ArgumentOutOfRangeException("uri", uri, "Requires a https URI");
            // The id is the raw input string, so two spellings of the same URI give different ids.
            Id = uri;
            Type = type;
        }

        /// <summary>
        /// Get the type of the texture.
        /// </summary>
        public TextureType Type { get; private set; }

        /// <summary>
        /// If an URL is used as texture image, retrieve the URL
        /// </summary>
        public Uri Uri { get; private set; }

        /// <summary>
        /// Checks if this texture has a valid URL
        /// </summary>
        public bool HasValidUri { get { return Uri != null && ((Uri.IsAbsoluteUri && (Uri.Scheme == Uri.UriSchemeHttps || Uri.Scheme == Uri.UriSchemeHttp)) || !Uri.IsAbsoluteUri); } }

        /// <summary>
        /// Checks if this texture has a valid absolute URI
        /// </summary>
        public bool HasAbsoluteUri { get { return Uri != null && Uri.IsAbsoluteUri && (Uri.Scheme == Uri.UriSchemeHttps || Uri.Scheme == Uri.UriSchemeHttp); } }

        /// <summary>
        /// Checks if this texture has a valid bitmap
        /// </summary>
        public bool HasValidBitmap { get { return Bitmap != null; } }

        /// <summary>
        /// Get the id of the texture
        /// </summary>
        public string Id { get; private set; }

        /// <summary>
        /// Get the bitmap of the texture
        /// </summary>
        public Bitmap Bitmap { get; private set; }

        public ITexture DeepClone()
        {
            return new Texture(this);
        }

        /// <summary>
        /// Determines if two instances of Texture is same.
        /// </summary>
        /// <param name="other">Texture to compare.</param>
        /// <returns>True if cur and other is the same, otherwise false.</returns>
        public bool Equals(ITexture other)
        {
            if (Type != other.Type)
                return false;
            // URIs are compared only when both sides have a valid one. The Id comparison below
            // still separates textures that differ.
            if (HasValidUri && other.HasValidUri && Uri != other.Uri)
                return false;
            if (Id != other.Id)
                return false;
            return true;
        }

        /// <summary>
        /// Gets the string representation of an instance of Texture.
        /// </summary>
        /// <returns>The string representation of an instance of Texture.</returns>
        public override string ToString()
        {
            var bitmap = Bitmap;
            if (HasValidBitmap)
                return string.Format("Bitmap {0}x{1}", bitmap.Width, bitmap.Height);
            else if (HasValidUri)
                return "Uri " + Uri.ToString();
            else return "";
        }
        public override int GetHashCode()
        {
            int hash = 17;
            hash = hash * 23 + Type.GetHashCode();
            if (HasValidUri)
                hash = hash * 23 + Uri.GetHashCode();
            // Id is set by every constructor path, so it is not null here.
            hash = hash * 23 + Id.GetHashCode();
            return hash;
        }
    }
}
