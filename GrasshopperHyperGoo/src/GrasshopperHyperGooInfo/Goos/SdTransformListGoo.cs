/*
 * Grasshopper goo holding a list of RhinoCommon transforms. It can grow by appending, through Add
 * or CastFrom, and can be read out as the list itself or as a set. For saving, it packs the list
 * into a single byte array under the "Transform" key, and Read rebuilds the list from that array.
 * The packing and unpacking must keep the same layout and column order to round-trip.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel.Types;
using GH_IO.Serialization;
using Rhino.Geometry;

namespace GrasshopperHyperGooInfo.Goos
{
    public class SdTransformListGoo : GH_Goo<List<Transform>>
    {
        public SdTransformListGoo()
        {
            // Starts with an empty list, so Add and CastFrom can append straight away.
            Value = new List<Transform>();
        }

        public SdTransformListGoo(IEnumerable<Transform> transformations)
        {
            Value = transformations.ToList();
        }

        public SdTransformListGoo(IEnumerable<GH_Transform> transformations)
        {
            Value = transformations.Select(x => x.Value).ToList();
        }

        /// <summary>
        /// Transform is a struct, so the new list holds its own copies, and changes to one goo's
        /// list don't affect the duplicate.
        /// </summary>
        private SdTransformListGoo(SdTransformListGoo other)
        {
            Value = other.Value.Select(x => x).ToList();
        }

        /// <summary>
        /// Layout: a 4-byte count followed by 64 bytes per transform, which is 16 four-byte floats.
        /// For example, two transforms give 4 + 2 * 64 = 132 bytes. Each double entry is stored as
        /// a float, so values come back rounded to single precision.
        /// </summary>
        public byte[] ValueToByteArray()
        {
            // Convert to byte array
            var valueAsByteArray = new byte[4 + Value.Count * 4 * 16];

            var numberTransformsArray = new byte[4];
            numberTransformsArray = BitConverter.GetBytes(Value.Count);
            int idx = 0;
            for (int i = 0; i < 4; i++)
            {
                valueAsByteArray[idx] = numberTransformsArray[i];
                idx++;
            }

            for (int i = 0; i < Value.Count; i++)
            {
                Transform transform = Value[i];
                // The false argument asks for column-dominant order, which FromBytes relies on
                // when it fills M00, M10, M20, M30 first.
                float[] asFloatArray = transform.ToFloatArray(false);
                foreach (var val in asFloatArray)
                {
                    var byteArray = BitConverter.GetBytes(val);
                    for (int j = 0; j < 4; j++)
                    {
                        valueAsByteArray[idx] = byteArray[j];
                        idx += 1;
                    }
                }
            }

            return valueAsByteArray;
        }

        /// <summary>
        /// Reads the count from the first 4 bytes, then 16 floats per transform, starting at offset
        /// 4. BitConverter uses the machine's byte order on both sides.
        /// </summary>
        public List<Transform> FromBytes(byte[] bytes)
        {
            var nrTransformations = BitConverter.ToInt32(bytes, 0);

            var res = new List<Transform>(nrTransformations);

            var idx = 4;
            for (int i = 0; i < nrTransformations; i++)
            {
                float[] asFloats = new float[16];
                for (int j = 0; j < 16; j++)
                {
                    asFloats[j] = BitConverter.ToSingle(bytes, idx);
                    idx += 4;
                }

                // Fills columns in turn: floats 0 to 3 become column 0, floats 4 to 7 become
                // column 1, and so on, mirroring ToFloatArray(false).
                var t = new Transform()
                {
                    M00 = asFloats[0],
                    M10 = asFloats[1],
                    M20 = asFloats[2],
                    M30 = asFloats[3],

                    M01 = asFloats[4],
                    M11 = asFloats[5],
                    M21 = asFloats[6],
                    M31 = asFloats[7],

                    M02 = asFloats[8],
                    M12 = asFloats[9],
                    M22 = asFloats[10],
                    M32 = asFloats[11],

                    M03 = asFloats[12],
                    M13 = asFloats[13],
                    M23 = asFloats[14],
                    M33 = asFloats[15]
                };
                res.Add(t);
            }

            return res;
        }

        public override bool IsValid => Value != null;

        #region public strings

        public override string TypeName => "ElviDex Transform List";

        public override string TypeDescription => $"ElviDex Transform List, holding a list of transformations";

        #endregion

        #region Add

        public void Add(Transform transform) => Value.Add(transform);

        public void Add(GH_Transform transform) => Value.Add(transform.Value);

        #endregion

        #region IGH_Goo casting methods

        public override IGH_Goo Duplicate()
        {
            return new SdTransformListGoo(this);
        }

        public override string ToString()
        {
            // An empty list shows a bare label, a single transform shows its own text, and larger
            // lists show their count.
            if (Value.Count == 0)
            {
                return $"Transform List";
            }

            if (Value.Count == 1)
            {
                return Value.First().ToString();
            }

            return $"Transform List ({Value.Count} transforms)";
        }

        /// <summary>
        /// Accepts only an exact GH_Transform, not a subtype. It appends to the current list
        /// instead of replacing it.
        /// </summary>
        public override bool CastFrom(object source)
        {
            if (source.GetType() == typeof(GH_Transform))
            {
                var ghTransform = source as GH_Transform;
                Value.Add(ghTransform.Value);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Succeeds only when Q can hold a List&lt;Transform&gt;, such as object or
        /// IEnumerable&lt;Transform&gt;. Otherwise the cast throws, and that is caught and turned
        /// into false with a default target.
        /// </summary>
        public override bool CastTo<Q>(ref Q target)
        {
            try
            {
                target = (Q)(object)Value;
                return true;
            }
            catch
            {
                target = default;
                return false;
            }
        }

        /// <summary>
        /// Hands out the goo's own list, so changes the caller makes show up in this goo.
        /// </summary>
        public bool CastTo(out List<Transform> target)
        {
            target = Value;
            return true;
        }

        /// <summary>
        /// Builds a new set, so transforms that compare equal collapse into one entry.
        /// </summary>
        public bool CastTo(out HashSet<Transform> target)
        {
            target = new HashSet<Transform>(Value);
            return true;
        }

        #endregion

        #region IO methods

        /// <summary>
        /// Returns false and leaves Value unchanged when no "Transform" item was saved.
        /// </summary>
        public override bool Read(GH_IO.Serialization.GH_IReader reader)
        {
            if (!reader.ItemExists("Transform"))
                return false;

            var arr = reader.GetByteArray("Transform");

            Value = FromBytes(arr);
            return true;
        }

        /// <summary>
        /// The key written here must match the one Read looks for.
        /// </summary>
        public override bool Write(GH_IO.Serialization.GH_IWriter writer)
        {
            writer.SetByteArray("Transform", ValueToByteArray());
            return true;
        }

        #endregion
    }
}
