// Stand-in for Grasshopper's goo of Rhino geometry and math values (points, curves, breps,
// transforms, intervals, materials...).
using Color = System.Drawing.Color;
using Rhino.Display;
using Rhino.Geometry;

namespace Grasshopper.Kernel.Types
{
    public interface IGH_GeometricGoo : IGH_Goo
    {
        BoundingBox GetBoundingBox(Transform xform);
    }

    /// <summary>The geometry a goo adds to a Rhino document when baked (null: nothing to bake).</summary>
    internal interface IGH_BakeGeometry
    {
        GeometryBase Geometry { get; }
    }

    public abstract class GH_GeometricGoo<T> : GH_Goo<T>, IGH_GeometricGoo, IGH_BakeGeometry
    {
        protected GH_GeometricGoo()
        {
        }

        protected GH_GeometricGoo(T value) : base(value)
        {
        }

        /// <summary>The box of the transformed value.</summary>
        public virtual BoundingBox GetBoundingBox(Transform xform) => Geometry?.GetBoundingBox(xform) ?? BoundingBox.Empty;

        internal virtual GeometryBase Geometry => Value as GeometryBase;

        GeometryBase IGH_BakeGeometry.Geometry => Geometry;

        public override string ToString() => Value == null ? "Null " + TypeName : Value.ToString();
    }

    public class GH_Point : GH_GeometricGoo<Point3d>
    {
        public GH_Point() { }
        public GH_Point(Point3d value) : base(value) { }
        /// <summary>
        /// IsValid is always true in this stub, unlike Grasshopper, where a point whose coordinates
        /// are unset or NaN is invalid.
        /// </summary>
        public override bool IsValid => true;
        public override string TypeName => "Point";
        public override string TypeDescription => "A 3D point";
        public override IGH_Goo Duplicate() => new GH_Point(Value);
        internal override GeometryBase Geometry => new Point(Value);
    }

    public class GH_Plane : GH_GeometricGoo<Plane>
    {
        public GH_Plane() { }
        public GH_Plane(Plane value) : base(value) { }
        public override bool IsValid => Value.ZAxis.Length > 0;
        public override string TypeName => "Plane";
        public override string TypeDescription => "A 3D plane";
        public override IGH_Goo Duplicate() => new GH_Plane(Value);

        /// <summary>A plane bakes as nothing; its box is that of its origin.</summary>
        internal override GeometryBase Geometry => null;
        public override BoundingBox GetBoundingBox(Transform xform) => new Point(Value.Origin).GetBoundingBox(xform);
    }

    public class GH_Line : GH_GeometricGoo<Line>
    {
        public GH_Line() { }
        public GH_Line(Line value) : base(value) { }
        public override bool IsValid => Value.From != Value.To;
        public override string TypeName => "Line";
        public override string TypeDescription => "A straight line segment";
        public override IGH_Goo Duplicate() => new GH_Line(Value);
        internal override GeometryBase Geometry => new LineCurve(Value);
    }

    public class GH_Circle : GH_GeometricGoo<Circle>
    {
        public GH_Circle() { }
        public GH_Circle(Circle value) : base(value) { }
        public override bool IsValid => Value.Radius > 0;
        public override string TypeName => "Circle";
        public override string TypeDescription => "A circle in a plane";
        public override IGH_Goo Duplicate() => new GH_Circle(Value);
        internal override GeometryBase Geometry => Value.ToNurbsCurve();
    }

    public class GH_Arc : GH_GeometricGoo<Arc>
    {
        public GH_Arc() { }
        public GH_Arc(Arc value) : base(value) { }
        public override bool IsValid => Value.IsValid;
        public override string TypeName => "Arc";
        public override string TypeDescription => "A circular arc";
        public override IGH_Goo Duplicate() => new GH_Arc(Value);
        internal override GeometryBase Geometry => Value.ToNurbsCurve();
    }

    public class GH_Box : GH_GeometricGoo<Box>
    {
        public GH_Box() { }
        public GH_Box(Box value) : base(value) { }
        /// <summary>A world-aligned box.</summary>
        public GH_Box(BoundingBox value) : base(new Box(value)) { }
        public override bool IsValid => Value.BoundingBox.IsValid;
        public override string TypeName => "Box";
        public override string TypeDescription => "An oriented box";
        public override IGH_Goo Duplicate() => new GH_Box(Value);
        internal override GeometryBase Geometry => Value.ToBrep();
    }

    public class GH_Rectangle : GH_GeometricGoo<Rectangle3d>
    {
        public GH_Rectangle() { }
        public GH_Rectangle(Rectangle3d value) : base(value) { }
        public override bool IsValid => Value.ToPolyline().BoundingBox.IsValid;
        public override string TypeName => "Rectangle";
        public override string TypeDescription => "A rectangle in a plane";
        public override IGH_Goo Duplicate() => new GH_Rectangle(Value);
        internal override GeometryBase Geometry => Value.ToPolyline().ToPolylineCurve();
    }

    public class GH_Curve : GH_GeometricGoo<Curve>
    {
        public GH_Curve() { }
        public GH_Curve(Curve value) : base(value) { }
        /// <summary>
        /// Any curve that is set counts as valid in this stub, unlike Grasshopper, which also
        /// requires the curve itself to be valid; the brep, surface, mesh and SubD goo below do the
        /// same.
        /// </summary>
        public override bool IsValid => Value != null;
        public override string TypeName => "Curve";
        public override string TypeDescription => "A curve";
        public override IGH_Goo Duplicate() => new GH_Curve((Curve)Value?.Duplicate());
    }

    /// <summary>A surface held as a one-face brep.</summary>
    public class GH_Surface : GH_GeometricGoo<Brep>
    {
        public GH_Surface() { }
        public GH_Surface(Surface value) : base(Brep.CreateFromSurface(value)) { }
        public override bool IsValid => Value != null;
        public override string TypeName => "Surface";
        public override string TypeDescription => "A surface";
        public override IGH_Goo Duplicate() => new GH_Surface { Value = (Brep)Value?.Duplicate() };
    }

    public class GH_Brep : GH_GeometricGoo<Brep>
    {
        public GH_Brep() { }
        public GH_Brep(Brep value) : base(value) { }
        public override bool IsValid => Value != null;
        public override string TypeName => "Brep";
        public override string TypeDescription => "A boundary representation";
        public override IGH_Goo Duplicate() => new GH_Brep((Brep)Value?.Duplicate());
    }

    public class GH_Mesh : GH_GeometricGoo<Mesh>
    {
        public GH_Mesh() { }
        public GH_Mesh(Mesh value) : base(value) { }
        public override bool IsValid => Value != null;
        public override string TypeName => "Mesh";
        public override string TypeDescription => "A polygon mesh";
        public override IGH_Goo Duplicate() => new GH_Mesh((Mesh)Value?.Duplicate());
    }

    public class GH_SubD : GH_GeometricGoo<SubD>
    {
        public GH_SubD(SubD value) : base(value) { }
        public override bool IsValid => Value != null;
        public override string TypeName => "SubD";
        public override string TypeDescription => "A subdivision surface";
        public override IGH_Goo Duplicate() => new GH_SubD((SubD)Value?.Duplicate());
    }

    public class GH_Vector : GH_Goo<Vector3d>
    {
        public GH_Vector() { }
        public GH_Vector(Vector3d value) : base(value) { }
        /// <summary>
        /// IsValid is always true in this stub, unlike Grasshopper, where a vector with unset or
        /// NaN components is invalid.
        /// </summary>
        public override bool IsValid => true;
        public override string TypeName => "Vector";
        public override string TypeDescription => "A 3D vector";
        public override IGH_Goo Duplicate() => new GH_Vector(Value);
        public override string ToString() => Value.ToString();
    }

    public class GH_Transform : GH_Goo<Transform>
    {
        public GH_Transform(Transform value) : base(value) { }
        public override bool IsValid => true;
        public override string TypeName => "Transform";
        public override string TypeDescription => "A 4x4 transformation matrix";
        public override IGH_Goo Duplicate() => new GH_Transform(Value);
        public override string ToString() => Value.ToString();
    }

    public class GH_Interval : GH_Goo<Interval>
    {
        public GH_Interval(Interval value) : base(value) { }
        public override bool IsValid => true;
        public override string TypeName => "Domain";
        public override string TypeDescription => "A numeric domain";
        public override IGH_Goo Duplicate() => new GH_Interval(Value);
        public override string ToString() => Value.ToString();
    }

    public struct UVInterval
    {
        public UVInterval(Interval u, Interval v)
        {
            U = u;
            V = v;
        }

        public Interval U { get; }
        public Interval V { get; }
    }

    public class GH_Interval2D : GH_Goo<UVInterval>
    {
        public GH_Interval2D(UVInterval value) : base(value) { }
        public override bool IsValid => true;
        public override string TypeName => "Domain²";
        public override string TypeDescription => "A two-dimensional domain";
        public override IGH_Goo Duplicate() => new GH_Interval2D(Value);
        public override string ToString() => $"U:{Value.U} V:{Value.V}";
    }

    public class GH_Matrix : GH_Goo<Matrix>
    {
        public GH_Matrix(Matrix value) : base(value) { }
        public override bool IsValid => Value != null;
        public override string TypeName => "Matrix";
        public override string TypeDescription => "A matrix of numbers";
        public override IGH_Goo Duplicate() => new GH_Matrix(Value);
        public override string ToString() => Value?.ToString();
    }

    public class GH_Material : GH_Goo<DisplayMaterial>
    {
        public GH_Material(DisplayMaterial value) : base(value) { }
        /// <summary>A material of the given diffuse colour.</summary>
        public GH_Material(Color colour) : base(new DisplayMaterial(colour)) { }
        public override bool IsValid => Value != null;
        public override string TypeName => "Material";
        public override string TypeDescription => "A display material";
        public override IGH_Goo Duplicate() => new GH_Material(Value);
        public override string ToString() => Value?.ToString();
    }
}
