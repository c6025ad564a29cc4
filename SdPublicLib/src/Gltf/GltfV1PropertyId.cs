using System;
using System.Linq;
using System.Text;

namespace ElviDex.Public.Gltf
{
  /// <summary>
  /// Identifier for a glTF top level property.
  /// This class is internal to the library.
  /// It is not supposed to be used by library clients directly.
  /// </summary>
  internal class GltfV1PropertyId : IGltfPropertyId
  {
    private object overriddenValue = null;

    /// <summary>
    /// Constructor for a glTF v1.0 property id.
    /// </summary>
    /// <param name="type">The type of glTF v1.0 object this id is for.</param>
    public GltfV1PropertyId( string type )
    {
      Type = type;
    }

    /// <summary>
    /// Get the type of glTF v1.0 object this id is for.
    /// </summary>
    private string Type { get; set; }
    /// <summary>
    /// Get the id string in the glTF v1.0 format ("<type>_<serial>").
    /// </summary>
    public object Value
    {
      get
      {
        // A value set through Override replaces the "<type>_<serial>" string, for example
        // "accessor_3", in version 1 output only; version 2 still uses Serial.
        if( overriddenValue != null ) return overriddenValue;

        return new StringBuilder( Type ).Append( "_" ).Append( Serial ).ToString();
      }
    }
    /// <summary>
    /// Get the serial number of this id.
    /// </summary>
    public int Serial { get; set; }

    public void Override( object value )
    {
      // Passing null clears the override and restores the generated string.
      overriddenValue = value;
    }

    public object VersionSpecificRepresentation( bool glTFv1 = true )
    {
      if( glTFv1 )
        return Value;

      // Version 2 refers to objects by array index, so Serial must equal the object's position in
      // its top-level list.
      return Serial;
    }
  }
}
