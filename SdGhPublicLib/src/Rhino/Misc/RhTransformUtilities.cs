/*
 * Helpers for Rhino Transform values: collecting them from an ArchivableDictionary, turning them
 * into float arrays, estimating the box the origin covers under them, and hashing and comparing
 * them. A transform's hash rotates each matrix element's hash by its own count before XOR-ing, and
 * a list's hash rotates each transform's hash by its place in the sequence, so equal values in
 * different places do not cancel. TransformEqualityComparer compares all sixteen elements exactly
 * and takes its hash from GetTransformHashCode, so equal transforms hash alike. BoundingBoxFactory
 * must be set before EstimateBoundingBox is called.
 */
using Grasshopper.Kernel.Types;
using Rhino.Collections;
using Rhino.Geometry;
using ElviDex.Public.Extensions;
using ElviDex.Public.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ElviDex.Public.Rhino.Misc
{
    public class RhTransformUtilitiesSingleton : IRhTransformUtilities
    {
        public IEnumerable<Transform> GetTransformationsFromDictionary(ArchivableDictionary dict)
        {
            // The set's default Transform equality merges duplicate values, and its enumeration
            // order need not follow the dictionary's.
            var transformations = new HashSet<Transform>();
            foreach(var key in dict.Keys)
            {
                var val = dict[key];
                // Matches the exact runtime type name, so dictionary values of any other type are
                // skipped.
                if(val.GetType().ToString()== "Rhino.Geometry.Transform")
                {
                    var m = (Transform)val;
                    transformations.Add(m);
                }
            }

            return transformations;
        }

        public float[][] ConvertTransformationsToFloatArrays(IEnumerable<Transform> transforms)
        {
            // Null or empty input gives null, not an empty array. The sequence may be enumerated
            // up to three times, so it must yield the same items each time.
            if (transforms == null || transforms.Count() == 0)
                return null;

            var floatArrays = new float[transforms.Count()][];
            int idx = 0;
            foreach(var transform in transforms)
            {
                floatArrays[idx++] = transform.ToFloatArray(false);
            }
            return floatArrays;
        }
        public IBoundingBoxFactory BoundingBoxFactory { private get; set; }

        public IBoundingBox EstimateBoundingBox(IEnumerable<Transform> transformations)
        {
            // Each transform moves the origin, so the box spans the images of (0,0,0).
            // Translations by (1,0,0) and (0,2,0) give min (0,0,0) and max (1,2,0).
            var locPoint = new GH_Point(new Point3d(0, 0, 0));
            var bb = BoundingBox.Unset;
            foreach(var transf in transformations)
            {
                if (!bb.IsValid)
                    bb = locPoint.GetBoundingBox(transf);
                else
                    bb.Union(locPoint.GetBoundingBox(transf));
            }
            // With no transforms, or none that gives a valid box, nulls are passed to the factory.
            if(!bb.IsValid)
                return BoundingBoxFactory.BoundingBox(null, null);

            return BoundingBoxFactory.BoundingBox(bb.Min.ToDoubleArray(), bb.Max.ToDoubleArray());
        }

        /// <summary>
        /// Returns a hash code for the specified transformation.
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public int GetTransformHashCode(Transform x)
        {
            // Rotating each element's hash by a different count keeps equal elements from
            // cancelling. Without it, the identity's four 1.0 diagonal values would XOR to zero.
            return x.M00.GetHashCode() ^
                                ShiftAndWrap(x.M10.GetHashCode(), 2) ^
                                ShiftAndWrap(x.M20.GetHashCode(), 3) ^
                                ShiftAndWrap(x.M30.GetHashCode(), 4) ^
                                ShiftAndWrap(x.M01.GetHashCode(), 5) ^
                                ShiftAndWrap(x.M11.GetHashCode(), 6) ^
                                ShiftAndWrap(x.M21.GetHashCode(), 7) ^
                                ShiftAndWrap(x.M31.GetHashCode(), 8) ^
                                ShiftAndWrap(x.M02.GetHashCode(), 9) ^
                                ShiftAndWrap(x.M12.GetHashCode(), 10) ^
                                ShiftAndWrap(x.M22.GetHashCode(), 11) ^
                                ShiftAndWrap(x.M32.GetHashCode(), 12) ^
                                ShiftAndWrap(x.M03.GetHashCode(), 13) ^
                                ShiftAndWrap(x.M13.GetHashCode(), 14) ^
                                ShiftAndWrap(x.M23.GetHashCode(), 15) ^
                                ShiftAndWrap(x.M33.GetHashCode(), 16);
        }

        /// <summary>
        ///  Shift left by positions and wrap around.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="positions"></param>
        /// <returns></returns>
        private int ShiftAndWrap(int value, int positions)
        {
            // Keeps the count in 0 to 31. At 0, C# masks the right shift by 32 down to 0, so
            // wrapped equals number and the value comes back unchanged. Example: 0x80000001
            // rotated by 1 gives 0x00000003.
            positions = positions & 0x1F;

            // Save the existing bit pattern
            uint number = BitConverter.ToUInt32(BitConverter.GetBytes(value), 0);
            // Preserve the bits to be discarded
            uint wrapped = number >> (32 - positions);
            // Shift and wrap the discarded bits
            return BitConverter.ToInt32(BitConverter.GetBytes((number << positions) | wrapped), 0);
        }

        /// <summary>
        /// Returns a hash code for the specified list of transformations.
        /// </summary>
        /// <param name="hs"></param>
        /// <returns></returns>
        public int GetTransformListHashCode(IEnumerable<Transform> hs)
        {
            int hc = 0;
            int shift = 0;
            foreach(var t in hs)
            {
                // The n-th transform, counting from 0, is rotated by n modulo 32, so the result
                // depends on order. An empty sequence gives 0.
                if (shift != 0)
                {
                    hc ^= ShiftAndWrap(GetTransformHashCode(t), shift);
                }
                else
                {
                    hc ^= GetTransformHashCode(t);
                }
                if (shift >= 31)
                    shift = 0;
                else shift += 1;
            }
            return hc;
        }

        public IEqualityComparer<Transform> TransformEqualityComparer
        {
            get
            {
                // Each get returns a new comparer bound to this instance.
                return new TransformEqualityComparer(this);
            }
        }
    }

    /// <summary>
    /// implements the IEqualityComparer generic interface for type Transform.
    /// </summary>
    internal class TransformEqualityComparer : EqualityComparer<Transform>
    {
        private IRhTransformUtilities Util;
        public TransformEqualityComparer(IRhTransformUtilities rhTransformUtilities)
        {
            Util = rhTransformUtilities;
        }

        public override bool Equals(Transform x, Transform y)
        {
            for(int i = 0; i < 4; i++)
            {
                for(int j = 0; j < 4; j++)
                {
                    // Exact comparison with no tolerance, so a transform with a NaN element is
                    // unequal even to itself.
                    if (x[i, j] != y[i, j])
                        return false;
                }
            }
            return true;
        }

        public override int GetHashCode(Transform obj)
        {
            return Util.GetTransformHashCode(obj);
        }
    }
}
