/*
 * Declares the value types that sdTF carries beyond the .NET primitives: complex numbers, one- and
 * two-dimensional intervals, and integer paths, each comparable by equality. It also declares a
 * factory that builds these values from raw numbers. The two-dimensional interval is made of two
 * one-dimensional ones, U and V.
 */
using System;

namespace ElviDex.Public.SdDtf.CustomTypes
{
    public interface ISdTfComplex : IEquatable<ISdTfComplex>
    {
        double Real { get; set; }
        double Imaginary { get; set; }
    }

    public interface ISdTfInterval : IEquatable<ISdTfInterval>
    {
        double Min { get; }
        double Max { get; }
        bool IsValid { get; }
    }

    public interface ISdTfInterval2 : IEquatable<ISdTfInterval2>
    {
        ISdTfInterval U { get; }
        ISdTfInterval V { get; }
        bool IsValid { get; }
    }

    public interface ISdTfPath : IEquatable<ISdTfPath>
    {
        int[] Indices { get; }
    }

    public interface ISdTfCustomTypeFactory
    {
        ISdTfComplex CreateComplex(double real, double imaginary);
        ISdTfInterval CreateInterval(double uMin, double uMax);
        ISdTfInterval2 CreateInterval2(double uMin, double uMax, double vMin, double vMax);
        ISdTfPath CreatePath(int[] indices);
    }
}
