using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;

namespace ElviDex.Public.Gltf
{
  /// <summary>
  /// An instance of a glTF accessor.
  /// This class is internal to the library.
  /// It is not supposed to be used by library clients directly.
  /// </summary>
  internal class GltfV1Accessor : GltfV1Base, IGltfV1Accessor
  {
    /// <summary>
    /// Constructor for a glTF v1.0 accessor.
    /// </summary>
    /// <param name="bufferView">The buffer view of the accessor.</param>
    /// <param name="byteOffset">The byte offset of the buffer view.</param>
    /// <param name="componentType">THe component type of the accessor.</param>
    /// <param name="count">The number of elements in the accessor.</param>
    /// <param name="type">The type of element in the accessor.</param>
    /// <param name="min">Optional array of min values in the accessor.</param>
    /// <param name="max">Optional array of max values in the accessor.</param>
    /// <param name="normalized">Optional flag whether the accessor contains normalized values.</param>
    public GltfV1Accessor( IGltfV1BufferView bufferView, long byteOffset, GltfAccessorComponentType componentType, uint count, GltfAccessorType type,
                           float[] min = null, float[] max = null, bool? normalized = null )
    {
      // Ids are made with serial 0; uniqueness depends on Serial being set before serialisation.
      Id = new GltfV1PropertyId( "accessor" );
      BufferView = bufferView;
      ByteOffset = byteOffset;
      ComponentType = componentType;
      Count = count;
      Type = type;
      Min = min;
      Max = max;
      Normalized = normalized;

      //calculate the byte stride from the type and component type
      ByteStride = ( uint )( NumberOfComponents * BytesPerComponent );
    }

    /// <summary>
    /// Get the accessor buffer view.
    /// </summary>
    public IGltfV1BufferView BufferView { get; private set; }
    /// <summary>
    /// Get the accessor byte offset.
    /// </summary>
    public long ByteOffset { get; private set; }
    /// <summary>
    /// Get the accessor byte stride.
    /// </summary>
    public uint ByteStride { get; private set; }
    /// <summary>
    /// Get the accessor component type.
    /// </summary>
    public GltfAccessorComponentType ComponentType { get; private set; }
    /// <summary>
    /// Get the accessor count.
    /// </summary>
    public uint Count { get; private set; }
    /// <summary>
    /// Get the accessor type.
    /// </summary>
    public GltfAccessorType Type { get; private set; }
    /// <summary>
    /// Get or set the array of min values for the accessor.
    /// </summary>
    public float[] Min { get; set; }
    /// <summary>
    /// Get or set the array of max values for the accessor.
    /// </summary>
    public float[] Max { get; set; }
    /// <summary>
    /// Get or set a flag whether the accessor contains normalized values.
    /// </summary>
    public bool? Normalized { get; set; }

    /// <summary>
    /// Check whether the min and max values of the accessor are valid.
    /// They must both be non null and match the number of components of the type.
    /// </summary>
    public bool MinMaxValid
    {
      get
      {
        // Both arrays must exist and each must hold exactly one value per component, such as 3 for
        // VEC3; otherwise neither min nor max is written, even when one of them is valid.
        if( Min != null && Max != null && Min.Count() == NumberOfComponents && Max.Count() == NumberOfComponents )
          return true;
        
        return false;
      }
    }

    public IGltfPropertyId Id { get; private set; }

    /// <summary>
    /// Get the number of components per element in this accessor.
    /// </summary>
    public int NumberOfComponents
    {
      get
      {
        // The default of 0 for an unlisted type makes the stride 0 and also leaves min and max
        // unwritten for arrays of any length except empty ones.
        switch ( Type )
        {
          case GltfAccessorType.MAT4 : return 4 * 4;
          case GltfAccessorType.MAT3 : return 3 * 3;
          case GltfAccessorType.MAT2 : return 2 * 2;
          case GltfAccessorType.SCALAR : return 1;
          case GltfAccessorType.VEC2 : return 2;
          case GltfAccessorType.VEC3 : return 3;
          case GltfAccessorType.VEC4 : return 4;
          default : return 0;
        }
      }
    }

    /// <summary>
    /// Get the number of bytes per component in this accessor.
    /// </summary>
    public int BytesPerComponent
    {
      get
      {
        // Signed and unsigned types of the same width share a size; only the numeric type code
        // written to JSON tells them apart.
        switch ( ComponentType )
        {
          case GltfAccessorComponentType.BYTE : return 1;
          case GltfAccessorComponentType.UNSIGNED_BYTE : return 1;
          case GltfAccessorComponentType.SHORT : return 2;
          case GltfAccessorComponentType.UNSIGNED_SHORT : return 2;
          case GltfAccessorComponentType.INT : return 4;
          case GltfAccessorComponentType.UNSIGNED_INT : return 4;
          case GltfAccessorComponentType.FLOAT : return 4;
          default : return 0;
        }
      }
    }


    /// <summary>
    /// Create a JObject from the accessor.
    /// </summary>
    public virtual JObject ToJObject( bool glTFv1 = true )
    {
      JObject jObject = JObject.FromObject( new
      {
        bufferView = BufferView.Id.VersionSpecificRepresentation( glTFv1 ),
        byteOffset = ByteOffset,
        byteStride = glTFv1 ? ByteStride : ( object )null, //byteStride is omitted in v2
        componentType = ComponentType,
        count = Count,
        type = Enum.GetName( typeof( GltfAccessorType ), Type ),
        normalized = Normalized,
      },
      new JsonSerializer
      {
        NullValueHandling = NullValueHandling.Ignore
      } );

      // Min and max are added after the anonymous object is built so they appear only as a pair
      // and only when they match the component count.
      if( MinMaxValid )
      {
        jObject[ "min" ] = new JArray( Min );
        jObject[ "max" ] = new JArray( Max );
      }

      return jObject;
    }
  }
}
