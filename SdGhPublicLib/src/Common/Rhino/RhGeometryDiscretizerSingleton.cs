/*
 * Decides whether a geometry object can become a mesh, a polyline or a point, and performs that
 * conversion. Each Can method checks a fixed list of types. The matching Try method switches over
 * the same types, builds an intermediate Brep or Curve where one is needed, and reports success by
 * whether a usable result came out.
 */
using Rhino.Geometry;

namespace ElviDex.Common.Rhino.Geometry
{
    public interface IRhGeometryDiscretizer
    {
        bool CanBeConvertedToMesh(object geometry);
        bool CanBeConvertedToPolyline(object geometry);
        bool CanBeConvertedToPoint(object geometry);
        bool TryConvertToMesh(object geometry, out Mesh mesh);
        bool TryConvertToPolyline(object geometry, out Polyline polyline);
        bool TryConvertToPoint(object geometry, out Point3d point);
    }

    /// <summary>
    /// Turns shapes into the three kinds a glTF file holds: surfaces and solids into one mesh,
    /// curves into a polyline, point objects into a point.
    /// </summary>
    public class RhGeometryDiscretizerSingleton : IRhGeometryDiscretizer
    {
        public bool CanBeConvertedToMesh(object geometry)
        {
            return geometry is Brep || geometry is Surface || geometry is Box || geometry is Sphere
                || geometry is Cylinder || geometry is Cone || geometry is Torus;
        }

        public bool CanBeConvertedToPolyline(object geometry)
        {
            return geometry is Curve || geometry is Line || geometry is Arc || geometry is Circle || geometry is Rectangle3d;
        }

        public bool CanBeConvertedToPoint(object geometry)
        {
            return geometry is Point || geometry is Point3f;
        }

        public bool TryConvertToMesh(object geometry, out Mesh mesh)
        {
            // The switch has no default branch, so any type outside the list leaves brep null and
            // ends in false below.
            Brep brep = null;
            switch (geometry)
            {
                case Brep b: brep = b; break;
                case Surface surface: brep = Brep.CreateFromSurface(surface); break;
                case Box box: brep = box.ToBrep(); break;
                case Sphere sphere: brep = Brep.CreateFromSurface(sphere.ToNurbsSurface()); break;
                // The arguments cap the ends so the mesh comes out closed: both flags for the
                // cylinder, and the cone's single flag for its base.
                case Cylinder cylinder: brep = cylinder.ToBrep(true, true); break;
                case Cone cone: brep = cone.ToBrep(true); break;
                case Torus torus: brep = Brep.CreateFromSurface(torus.ToNurbsSurface()); break;
            }

            // mesh is assigned before the check so the out parameter is set on every path,
            // including unknown types and a null Brep from any of the conversions above.
            mesh = null;
            if (brep == null)
                return false;

            // One mesh per face, joined into one.
            mesh = new Mesh();
            foreach (var faceMesh in Mesh.CreateFromBrep(brep, new MeshingParameters()))
                mesh.Append(faceMesh);
            // Counting vertices makes an empty meshing result a failure even though mesh is not
            // null at this point.
            return mesh.Vertices.Count > 0;
        }

        public bool TryConvertToPolyline(object geometry, out Polyline polyline)
        {
            Curve curve = null;
            polyline = null;
            switch (geometry)
            {
                case Curve c: curve = c; break;
                // Line and Rectangle3d go straight to a polyline, two points in the case of a
                // line, which leaves curve null so the sampling step below is skipped.
                case Line line: polyline = new Polyline(new[] { line.From, line.To }); break;
                case Arc arc: curve = arc.ToNurbsCurve(); break;
                case Circle circle: curve = circle.ToNurbsCurve(); break;
                case Rectangle3d rectangle: polyline = rectangle.ToPolyline(); break;
            }

            // Straight curves keep their points; others are sampled.
            if (curve != null && !curve.TryGetPolyline(out polyline))
                polyline = curve.ToPolyline(0, 0, 0, 0).ToPolyline();
            // For a type outside the list, polyline is still null here and the result is false.
            return polyline != null;
        }

        public bool TryConvertToPoint(object geometry, out Point3d point)
        {
            // Point3d.Unset stands for no point and is the value left in point for any other type.
            point = Point3d.Unset;
            if (geometry is Point pointObject)
                point = pointObject.Location;
            else if (geometry is Point3f point3f)
                point = new Point3d(point3f.X, point3f.Y, point3f.Z);
            // Success is judged by comparison with Unset, so the out value is Unset whenever false
            // is returned.
            return point != Point3d.Unset;
        }
    }
}
