/*
 * Packs a list of arcs into the shared binary buffer and records one accessor for the packed
 * block. CreateAccessors must run before ToJObject, because Accessors stays null until then.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ElviDex.Public.Misc;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElviDex.Public.Sdgtf
{
  internal class SdgtfArcList : ISdgtfArcList
  {
    #region Constructor

    public SdgtfArcList(IEnumerable<ISdgtfArc> arcs)
    {
      Arcs = arcs;
    }

    #endregion

    #region Properties

    public IEnumerable<ISdgtfArc> Arcs { get; private set; }

    public IEnumerable<ISdgtfAccessor> Accessors { get; private set; }
    /// <summary>
    /// A null list and an empty list are both treated as empty. In that case no bytes and no
    /// accessor are produced.
    /// </summary>
    public bool IsEmpty { get { return Arcs == null || Arcs.Count() == 0; } }
    #endregion
    #region Methods

    public void CreateAccessors(ISdgtfBuffer buffer)
    {
      List<ISdgtfAccessor> accessors = new List<ISdgtfAccessor>();

      if (!IsEmpty)
      {
        // Each arc takes 48 bytes: center, x axis and y axis as 3 values of 4 bytes each (36),
        // then radius, minimum angle and maximum angle at 4 bytes each (12). For example, 2 arcs
        // need 96 bytes.
        byte[] data = new byte[48 * Arcs.Count()];
        uint offset = 0;
        foreach (ISdgtfArc a in Arcs)
        {
          for (uint i = 0; i < 3; i++)
            Array.Copy(BitConverter.GetBytes(a.Center[i]), 0, data, offset + i * 4, 4);
          offset += 12;

          for (uint i = 0; i < 3; i++)
            Array.Copy(BitConverter.GetBytes(a.Xaxis[i]), 0, data, offset + i * 4, 4);
          offset += 12;

          for (uint i = 0; i < 3; i++)
            Array.Copy(BitConverter.GetBytes(a.Yaxis[i]), 0, data, offset + i * 4, 4);
          offset += 12;

          Array.Copy(BitConverter.GetBytes(a.Radius), 0, data, offset, 4);
          offset += 4;

          Array.Copy(BitConverter.GetBytes(a.MinAngle), 0, data, offset, 4);
          offset += 4;

          Array.Copy(BitConverter.GetBytes(a.MaxAngle), 0, data, offset, 4);
          offset += 4;

        }

        ByteArray ba = new ByteArray(data);
        // The buffer is padded to a 4-byte boundary first, so the block's offset is aligned for
        // 4-byte float reads.
        buffer.FillToMultipleBytes(4);
        // Append returns the buffer length from before the write, which is where this block
        // starts.
        long byteOffset = buffer.Append(ba);
        // One accessor covers the whole block. Its count is the number of arcs, not the number of
        // floats.
        accessors.Add(new SdgtfAccessor(
              byteOffset,
              ba.Length,
              SdgtfAccessorComponentType.TYPE_FLOAT,
              (uint)Arcs.Count(),
              SdgtfAccessorType.SCALAR,
              SdgtfAccessorName.ARCLIST));
      }

      // Even when the list is empty, this sets an empty list, so ToJObject can enumerate it
      // safely.
      Accessors = accessors;
    }

    public JObject ToJObject()
    {
      // The accessors are keyed by their enum name, such as ARCLIST, and map to their id value.
      // Two accessors with the same name would make ToDictionary throw.
      var json = JObject.FromObject(new
      {
        accessors = Accessors.Select(a => a)
                             .ToDictionary(a => Enum.GetName(typeof(SdgtfAccessorName), a.Name), a => a.Id.Value),
      },
          new JsonSerializer
          {
            NullValueHandling = NullValueHandling.Ignore,
          });
      return json;
    }

    #endregion
  }
}
