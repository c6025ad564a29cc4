/*
 * Pair of intervals U and V that is valid only when both are valid. Equality compares U with U and
 * V with V through interval equality. ToString writes literal braces from the doubled ones: U of
 * 0..1 and V of 2..3 give "u:{0 To 1} v:{2 To 3}", with numbers in the current culture's format.
 */
using System;

namespace ElviDex.Public.SdDtf.CustomTypes
{
    public class SdTfInterval2 : ISdTfInterval2
    {
        public SdTfInterval2(double uMin, double uMax, double vMin, double vMax)
        {
            U = new SdTfInterval(uMin, uMax);
            V = new SdTfInterval(vMin, vMax);
        }

        public SdTfInterval2(ISdTfInterval u, ISdTfInterval v)
        {
            U = u;
            V = v;
        }

        public bool IsValid => U.IsValid && V.IsValid;
        public ISdTfInterval U { get; private set; }

        public ISdTfInterval V { get; private set; }

        public override string ToString()
        {
            return $@"u:{{{U.Min.ToString()} To {U.Max.ToString()}}} v:{{{V.Min.ToString()} To {V.Max.ToString()}}}";
        }

        public bool Equals(ISdTfInterval2 other) =>
            U.Equals(other.U) && V.Equals(other.V);
    }
}
