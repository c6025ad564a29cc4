/*
 * Complex number with settable real and imaginary parts; Equals compares both doubles exactly, so
 * tiny rounding differences make two values unequal.
 */
namespace ElviDex.Public.SdDtf.CustomTypes
{
    public class SdTfComplex : ISdTfComplex
    {
        public SdTfComplex (double real, double imaginary)
        {
            Real = real;
            Imaginary = imaginary;
        }
        public double Real { get; set; }

        public double Imaginary { get; set; }

        public bool Equals(ISdTfComplex other) => Real == other.Real && Imaginary == other.Imaginary;
    }
}
