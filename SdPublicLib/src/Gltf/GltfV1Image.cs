using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace ElviDex.Public.Gltf
{
  /// <summary>
  /// An instance of glTF v1.0 image.
  /// This class is internal to the library.
  /// It is not supposed to be used by library clients directly.
  /// </summary>
  internal class GltfV1Image : GltfV1Base, IGltfV1Image, IEquatable<IGltfV1Image>
  {
    /// <summary>
    /// Constructor for a glTF v1.0 image.
    /// </summary>
    /// <param name="uri">The uri of the image, if the image represents an external image file.</param>
    /// <param name="mimeType">The mimetype of the image.</param>
    /// <param name="bufferView">The buffer view of the image, if the image is embedded in the gltf file.</param>
    public GltfV1Image( string uri, string mimeType, IGltfV1BufferView bufferView )
    {
      // Every image id starts with serial 0, so "image_0" is repeated until Serial is assigned;
      // unique ids depend on numbering after construction.
      Id = new GltfV1PropertyId( "image" );
      Uri = uri;
      MimeType = mimeType;
      BufferView = bufferView;
    }

    /// <summary>
    /// Get the uri of the image, if the image represents an external image file.
    /// </summary>
    public string Uri { get; private set; }
    /// <summary>
    /// Get the mimetype of the image.
    /// </summary>
    public string MimeType { get; private set; }
    /// <summary>
    /// Get the buffer view of the image, if the image is embedded in the gltf file.
    /// </summary>
    public IGltfV1BufferView BufferView { get; private set; }

    public IGltfPropertyId Id { get; private set; }

    /// <summary>
    /// Check whether one gltf v1 image is equal to another.
    /// Either the uri has to be equal or the buffer view.
    /// </summary>
    public bool Equals( IGltfV1Image other )
    {
      // Only this side's Uri picks the rule: with a null Uri, buffer views are compared by
      // reference, so two embedded images match only when they share the same view object.
      if( this.Uri == null )
        return this.BufferView == other.BufferView;
      else
        return this.Uri == other.Uri;
    }

    /// <summary>
    /// Create a JObject from the image.
    /// This method should not be called for glTF v1 images.
    /// </summary>
    public JObject ToJObject( bool glTFv1 = true )
    {
      // Version 1 output is not built here, so callers must handle the null return and build
      // version 1 JSON some other way.
      if( glTFv1 )
        return null;

      // With nulls ignored, an image with no buffer view writes only uri and mimeType, and an
      // embedded image with a null Uri writes no uri key.
      return JObject.FromObject( new
      {
        uri = Uri,
        mimeType = MimeType,
        bufferView = BufferView == null ? null : BufferView.Id.VersionSpecificRepresentation( glTFv1 ), //BufferView is omitted in images in v1
      },
      new JsonSerializer
      {
        NullValueHandling = NullValueHandling.Ignore
      } );
    }
  }
}
