/*
 * Holds the plain geometric primitives that primitive lists turn into float records. Each
 * constructor stores its arguments as given, with no checks or copies, so the arrays stay shared
 * with the caller. The properties have private setters, and nothing here changes them after
 * construction.
 */
namespace ElviDex.Public.Sdgtf
{
    /// <summary>
    /// An arc: center and the axes of its plane, radius and the angle range.
    /// </summary>
    internal class SdgtfArc : ISdgtfArc
    {
        public SdgtfArc(float[] center, float[] xAxis, float[] yAxis, float radius, float minAngle, float maxAngle)
        {
            // Angles are stored as given; nothing here enforces a range, or an order between
            // MinAngle and MaxAngle.
            Center = center;
            Xaxis = xAxis;
            Yaxis = yAxis;
            Radius = radius;
            MinAngle = minAngle;
            MaxAngle = maxAngle;
        }

        public float[] Center { get; private set; }
        public float[] Xaxis { get; private set; }
        public float[] Yaxis { get; private set; }
        public float Radius { get; private set; }
        public float MinAngle { get; private set; }
        public float MaxAngle { get; private set; }
    }

    internal class SdgtfCircle : ISdgtfCircle
    {
        public SdgtfCircle(float[] center, float[] xAxis, float[] yAxis, float radius)
        {
            Center = center;
            Xaxis = xAxis;
            Yaxis = yAxis;
            Radius = radius;
        }

        public float[] Center { get; private set; }
        public float[] Xaxis { get; private set; }
        public float[] Yaxis { get; private set; }
        public float Radius { get; private set; }
    }

    internal class SdgtfSphere : ISdgtfSphere
    {
        public SdgtfSphere(float[] center, float radius)
        {
            // A sphere becomes a 4-float record, center then radius: center (1, 2, 3) with radius
            // 0.5 gives 1, 2, 3, 0.5.
            Center = center;
            Radius = radius;
        }

        public float[] Center { get; private set; }
        public float Radius { get; private set; }
    }

    /// <summary>
    /// A cylinder from the center of its top to the center of its bottom.
    /// </summary>
    internal class SdgtfCylinder : ISdgtfCylinder
    {
        public SdgtfCylinder(float[] top, float[] bottom, float radius)
        {
            // Top comes before Bottom in the 7-float cylinder record, so swapping them flips the
            // stored axis.
            Top = top;
            Bottom = bottom;
            Radius = radius;
        }

        public float[] Top { get; private set; }
        public float[] Bottom { get; private set; }
        public float Radius { get; private set; }
    }
}
