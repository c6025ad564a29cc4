/*
 * Describes one slice of the shared binary buffer: where it starts, how many elements it holds and
 * how each element is typed. Geometry lists build these after appending their bytes to the buffer.
 * The asset later numbers their ids and writes each accessor out through ToJObject.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace ElviDex.Public.Sdgtf
{
  internal class SdgtfAccessor : ISdgtfAccessor
  {
    #region Constructor

    public SdgtfAccessor(long byteOffset, long byteLength, SdgtfAccessorComponentType componentType, uint count, SdgtfAccessorType type, SdgtfAccessorName name)
    {
      // The id starts out as "accessor" with serial 0. Its serial is set when the asset numbers
      // all accessors, which makes keys such as "accessor_2".
      Id = new SdgtfPropertyId("accessor");

      ByteOffset = byteOffset;
      ByteLength = byteLength;
      ComponentType = componentType;
      Count = count;
      Type = type;
      Name = name;
    }

    #endregion

    #region Properties

    public long ByteOffset { get; private set; }
    public long ByteLength { get; private set; }
    public SdgtfAccessorComponentType ComponentType { get; private set; }
    public uint Count { get; private set; }
    public SdgtfAccessorType Type { get; private set; }
    public ISdgtfPropertyId Id { get; private set; }
    public SdgtfAccessorName Name { get; private set; }
    #endregion

    #region Methods

    /// <summary>
    /// Only byteOffset, componentType, count and the enum name of Type are written to JSON.
    /// </summary>
    public JObject ToJObject()
    {
      return JObject.FromObject(new
      {
        byteOffset = ByteOffset,
        componentType = ComponentType,
        count = Count,
        type = Enum.GetName(typeof(SdgtfAccessorType), Type),
      },
          new JsonSerializer
          {
            NullValueHandling = NullValueHandling.Ignore,
          });
    }
    #endregion
  }
}
