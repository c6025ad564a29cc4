// Stand-in for Grasshopper's goo of plain .NET values (text, numbers, colours, ids, times...).
using System;
using System.Drawing;
using System.Globalization;
using Grasshopper.Kernel.Data;

namespace Grasshopper.Kernel.Types
{
    public class GH_String : GH_Goo<string>
    {
        public GH_String() { }
        public GH_String(string value) : base(value) { }
        public override bool IsValid => Value != null;
        public override string TypeName => "Text";
        public override string TypeDescription => "A line of text";
        public override IGH_Goo Duplicate() => new GH_String(Value);
        public override string ToString() => Value;

        /// <summary>Text as it is; numbers and booleans (raw or goo) as their text; other goo through ToString.</summary>
        public override bool CastFrom(object source)
        {
            var value = Unwrap(source);
            switch (value)
            {
                case null:
                    return false;
                case string s:
                    Value = s;
                    return true;
                case double _:
                case int _:
                case bool _:
                    Value = Convert.ToString(value, CultureInfo.InvariantCulture);
                    return true;
            }
            if (!(source is IGH_Goo))
                return false;
            Value = source.ToString();
            return true;
        }
    }

    public class GH_Number : GH_Goo<double>
    {
        public GH_Number() { }
        public GH_Number(double value) : base(value) { }
        public override bool IsValid => !double.IsNaN(Value);
        public override string TypeName => "Number";
        public override string TypeDescription => "A double precision number";
        public override IGH_Goo Duplicate() => new GH_Number(Value);
        public override string ToString() => Value.ToString(CultureInfo.InvariantCulture);

        /// <summary>Numbers and integers, raw or goo.</summary>
        public override bool CastFrom(object source)
        {
            var value = Unwrap(source);
            // Text and booleans give false in this stub, unlike Grasshopper, which parses numeric
            // text and reads true and false as 1 and 0.
            if (!(value is double || value is int))
                return false;
            Value = Convert.ToDouble(value);
            return true;
        }
    }

    public class GH_Integer : GH_Goo<int>
    {
        public GH_Integer() { }
        public GH_Integer(int value) : base(value) { }
        public override bool IsValid => true;
        public override string TypeName => "Integer";
        public override string TypeDescription => "A 32-bit integer";
        public override IGH_Goo Duplicate() => new GH_Integer(Value);
        public override string ToString() => Value.ToString(CultureInfo.InvariantCulture);

        /// <summary>Integers, and numbers without a fraction, raw or goo.</summary>
        public override bool CastFrom(object source)
        {
            // Text gives false in this stub, unlike Grasshopper, which parses integer text.
            var value = Unwrap(source);
            if (value is double d && d == Math.Round(d) && Math.Abs(d) <= int.MaxValue)
                value = (int)d;
            if (!(value is int i))
                return false;
            Value = i;
            return true;
        }
    }

    /// <summary>
    /// With no CastFrom override, only a bool, raw or goo, casts in this stub, unlike Grasshopper,
    /// which also takes numbers (zero as false, anything else as true) and the text True or False.
    /// </summary>
    public class GH_Boolean : GH_Goo<bool>
    {
        public GH_Boolean() { }
        public GH_Boolean(bool value) : base(value) { }
        public override bool IsValid => true;
        public override string TypeName => "Boolean";
        public override string TypeDescription => "A true or false value";
        public override IGH_Goo Duplicate() => new GH_Boolean(Value);
        public override string ToString() => Value ? "True" : "False";
    }

    public class GH_Colour : GH_Goo<Color>
    {
        public GH_Colour() { }
        public GH_Colour(Color value) : base(value) { }
        public override bool IsValid => true;
        public override string TypeName => "Colour";
        public override string TypeDescription => "An ARGB colour";
        public override IGH_Goo Duplicate() => new GH_Colour(Value);
        public override string ToString() => $"{Value.R},{Value.G},{Value.B}" + (Value.A == 255 ? "" : $",{Value.A}");
    }

    public class GH_Guid : GH_Goo<Guid>
    {
        public GH_Guid(Guid value) : base(value) { }
        public override bool IsValid => true;
        public override string TypeName => "Guid";
        public override string TypeDescription => "A globally unique identifier";
        public override IGH_Goo Duplicate() => new GH_Guid(Value);
        public override string ToString() => Value.ToString();
    }

    public class GH_Time : GH_Goo<DateTime>
    {
        public GH_Time() { }
        public GH_Time(DateTime value) : base(value) { }
        public override bool IsValid => true;
        public override string TypeName => "Time";
        public override string TypeDescription => "A date and time";
        public override IGH_Goo Duplicate() => new GH_Time(Value);
        public override string ToString() => Value.ToString(CultureInfo.InvariantCulture);
    }

    public class GH_Culture : GH_Goo<CultureInfo>
    {
        public GH_Culture(CultureInfo value) : base(value) { }
        public override bool IsValid => Value != null;
        public override string TypeName => "Culture";
        public override string TypeDescription => "A language and region";
        public override IGH_Goo Duplicate() => new GH_Culture(Value);
        public override string ToString() => Value?.Name;
    }

    public class GH_StructurePath : GH_Goo<GH_Path>
    {
        public GH_StructurePath(GH_Path value) : base(value) { }
        public override bool IsValid => Value != null;
        public override string TypeName => "Path";
        public override string TypeDescription => "A data tree path";
        public override IGH_Goo Duplicate() => new GH_StructurePath(Value);
        public override string ToString() => Value?.ToString();
    }

    public class GH_ObjectWrapper : GH_Goo<object>
    {
        public GH_ObjectWrapper() { }
        public GH_ObjectWrapper(object value) : base(value) { }
        public override bool IsValid => Value != null;
        public override string TypeName => Value == null ? "Object" : Value.GetType().Name;
        public override string TypeDescription => "A wrapped object";
        public override IGH_Goo Duplicate() => new GH_ObjectWrapper(Value);
        public override string ToString() => Value?.ToString() ?? "Null";
    }

    public struct Complex
    {
        public Complex(double real, double imaginary)
        {
            Real = real;
            Imaginary = imaginary;
        }

        public double Real { get; }
        public double Imaginary { get; }

        public override string ToString() => Imaginary < 0
            ? $"{Real.ToString(CultureInfo.InvariantCulture)}-{(-Imaginary).ToString(CultureInfo.InvariantCulture)}i"
            : $"{Real.ToString(CultureInfo.InvariantCulture)}+{Imaginary.ToString(CultureInfo.InvariantCulture)}i";
    }

    public class GH_ComplexNumber : GH_Goo<Complex>
    {
        public GH_ComplexNumber(Complex value) : base(value) { }
        public override bool IsValid => !double.IsNaN(Value.Real) && !double.IsNaN(Value.Imaginary);
        public override string TypeName => "Complex";
        public override string TypeDescription => "A complex number";
        public override IGH_Goo Duplicate() => new GH_ComplexNumber(Value);
        public override string ToString() => Value.ToString();
    }
}
