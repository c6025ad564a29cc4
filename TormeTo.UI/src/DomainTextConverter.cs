namespace TormeTo.UI
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Data;

    using ElviDex.Public.SdDtf.CustomTypes;
    using Rhino.Geometry;

    /// <summary>
    /// A domain parameter's value as text: "min, max" for a domain, "u min, u max, v min, v max" for
    /// a 2-D domain. Text that does not give the right count of numbers leaves the value as it is.
    /// </summary>
    public class DomainTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value)
            {
                case Interval domain:
                    return Join(domain.T0, domain.T1);
                case ISdTfInterval2 domain2D:
                    return Join(domain2D.U.Min, domain2D.U.Max, domain2D.V.Min, domain2D.V.Max);
                default:
                    return string.Empty;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var parts = ((string)value).Split(',');
            var n = new double[parts.Length];
            for (int i = 0; i < parts.Length; i++)
            {
                if (!double.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out n[i]))
                    return Binding.DoNothing;
            }
            if (targetType == typeof(Interval) && n.Length == 2)
                return new Interval(n[0], n[1]);
            if (targetType == typeof(ISdTfInterval2) && n.Length == 4)
                return new SdTfInterval2(n[0], n[1], n[2], n[3]);
            return Binding.DoNothing;
        }

        private static string Join(params double[] numbers)
        {
            return string.Join(", ", numbers.Select(n => n.ToString(CultureInfo.InvariantCulture)));
        }
    }
}
