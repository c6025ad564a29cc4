/*
 * Holds an axis-aligned box as per-axis min and max arrays of any dimension, and merges two boxes
 * into the box that encloses both.
 */
using System;

namespace ElviDex.Public.Geometry
{
	internal class BoundingBox : IBoundingBox, ICloneable
	{
        public BoundingBox(double[] min=null, double[] max=null)
        {
            Min = min;
            Max = max;
            // Lengths are only checked when both arrays are given, so a box with a missing corner
            // is built without error and reports Unset.
            if (Min != null && Max!=null && Unset)
                throw new ArgumentException("Min and Max of the bounding box must have the same length");
        }

        public bool Unset
        {
            // A box counts as Unset when either corner is missing or the two corners disagree in
            // dimension.
            get => Min == null || Max == null || Min.Length != Max.Length;
        }

        public double[] Min { get; private set; }

        public double[] Max { get; private set; }

        public IBoundingBox Merge(IBoundingBox other)
        {
            // An unset box contributes nothing to a merge, so the other box is copied as it is, or
            // an empty box is returned when both are unset.
            if (other.Unset && Unset)
                return new BoundingBox();
            if (other.Unset)
                return (IBoundingBox)this.Clone();
            if (Unset)
                return (IBoundingBox)((ICloneable)other).Clone();

            if (other.Min.Length != Min.Length)
                throw new ArgumentException("Other bounding box must have the same length");

            var min = new double[Min.Length];
            var max = new double[Max.Length];
            // Each axis takes the smaller min and the larger max: min [0,5] max [2,6] merged with
            // min [1,3] max [4,7] gives min [0,3] max [4,7].
            for (int i = 0, n = min.Length; i < n; i++)
            {
                min[i] = Min[i] < other.Min[i] ? Min[i] : other.Min[i];
                max[i] = Max[i] > other.Max[i] ? Max[i] : other.Max[i];
            }

            return new BoundingBox(min, max);
        }

        public object Clone()
        {
            var min = new double[Min.Length];
            var max = new double[Max.Length];
            Array.Copy(Min, min, Min.Length);
            Array.Copy(Max, max, Max.Length);
            return new BoundingBox(min,max);
        }
    }
}
