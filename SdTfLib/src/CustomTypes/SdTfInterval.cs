/*
 * One-dimensional interval, [0, 1] by default. IsValid only checks Min <= Max, so (2, 2) is valid,
 * while (3, 1) can be built but is invalid. Equals compares both bounds exactly.
 */
using ElviDex.Public.SdDtf;

namespace ElviDex.Public.SdDtf.CustomTypes
{
    public class SdTfInterval : ISdTfInterval
    {
        public SdTfInterval()
        {
            Min = 0d;
            Max = 1d;
        }

        public SdTfInterval( double min, double max)
        {
            Min = min;
            Max = max;
        }
        public double Min { get; private set; }

        public double Max { get; private set; }

        public bool IsValid => Min <= Max;

        public bool Equals(ISdTfInterval other) => Min == other.Min && Max == other.Max;
    }
}
