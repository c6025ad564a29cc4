using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;

namespace ElviDex.Public.Rhino.Baking
{
    public interface ICommonObjectBaking
    {
        void AddObjectToDocument(object geometry, ObjectAttributes attributes, RhinoDoc doc);
    }

    /// <summary>
    /// Adds an object to the document's object table with its attributes; null attributes give the
    /// document's defaults. Values of other types add nothing.
    /// </summary>
    public class CommonObjectBaking : ICommonObjectBaking
    {
        public void AddObjectToDocument(object geometry, ObjectAttributes attributes, RhinoDoc doc)
        {
            // doc is dereferenced before the type test, so it must be non-null even for
            // unsupported geometry.
            var objects = doc.Objects;
            switch (geometry)
            {
                // This covers every GeometryBase subclass. The cases below are value types, each
                // with its own add method.
                case GeometryBase geometryBase:
                    objects.Add(geometryBase, attributes);
                    break;
                case Point3d point:
                    objects.AddPoint(point, attributes);
                    break;
                case Line line:
                    objects.AddLine(line, attributes);
                    break;
                case Polyline polyline:
                    objects.AddPolyline(polyline, attributes);
                    break;
                case Circle circle:
                    objects.AddCircle(circle, attributes);
                    break;
                case Arc arc:
                    objects.AddArc(arc, attributes);
                    break;
                case Box box:
                    objects.AddBox(box, attributes);
                    break;
                case Rectangle3d rectangle:
                    // A rectangle is added as its polyline, so it comes back as a polyline object.
                    objects.AddPolyline(rectangle.ToPolyline(), attributes);
                    break;
            }
        }
    }
}
