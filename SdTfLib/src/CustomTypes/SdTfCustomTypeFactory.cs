/*
 * Creates the concrete custom types behind their interfaces; each method only forwards its
 * arguments to a constructor, so CreatePath's path holds the caller's array itself.
 */
namespace ElviDex.Public.SdDtf.CustomTypes
{
    public class SdTfCustomTypeFactory : ISdTfCustomTypeFactory
    {
        public ISdTfComplex CreateComplex(double real, double imaginary) => new SdTfComplex(real, imaginary);

        public ISdTfInterval CreateInterval(double uMin, double uMax) => new SdTfInterval(uMin, uMax);

        public ISdTfInterval2 CreateInterval2(double uMin, double uMax, double vMin, double vMax) => new SdTfInterval2(uMin, uMax, vMin, vMax);

        public ISdTfPath CreatePath(int[] indices) => new SdTfPath(indices);
    }
}
