using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace ElviDex.Public.Gltf
{
  /// <summary>
  /// An instance of glTF v1.0 texture.
  /// This class is internal to the library.
  /// It is not supposed to be used by library clients directly.
  /// </summary>
  internal class GltfV1Texture : GltfV1Base, IGltfV1Texture, IEquatable<IGltfV1Texture>
  {
    /// <summary>
    /// Constructor for a glTF v1.0 texture.
    /// </summary>
    /// <param name="image">The image for this texture.</param>
    public GltfV1Texture( IGltfV1Image image )
    {
      // All textures start as "texture_0"; the serial must be set afterwards for ids to differ.
      Id = new GltfV1PropertyId( "texture" );
      Image = image;
    }
    
    /// <summary>
    /// Get the image for this texture.
    /// </summary>
    public IGltfV1Image Image { get; private set; }

    public IGltfPropertyId Id { get; private set; }

    /// <summary>
    /// Check whether one gltf v1 texture is equal to another.
    /// </summary>
    public bool Equals( IGltfV1Texture other )
    {
      // Images are compared by reference, so two textures built over equal but separate image
      // objects are not equal.
      return this.Image == other.Image;
    }

    /// <summary>
    /// Create a JObject from the texture.
    /// This method should not be called for glTF v1 textures.
    /// </summary>
    public JObject ToJObject( bool glTFv1 = true )
    {
      // As with images, version 1 gets null here, and callers must not insert it as a texture
      // entry.
      if( glTFv1 )
        return null;

      // Source holds the image's integer serial in version 2, so the image must be numbered before
      // this runs.
      return JObject.FromObject( new
      {
        source = Image.Id.VersionSpecificRepresentation( glTFv1 )
      },
      new JsonSerializer
      {
        NullValueHandling = NullValueHandling.Ignore
      } );
    }
  }
}
