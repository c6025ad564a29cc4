/*
 * Declares the conversions of Rhino geometry into sdgTF components. Arcs, circles, cylinders and
 * spheres map one to one, while NURBS curves and surfaces, polylines and point sets also take a
 * sequence of sdgTF transforms, which are themselves made from Rhino transforms through
 * SdgtfTransform.
 */
using System.Collections.Generic;
using ElviDex.Public.Sdgtf;
using Rhino.Geometry;

namespace ElviDex.Public.Rhino.Sdgtf
{
    public interface IRhSdgtfComponentFactory
    {
        ISdgtfArc SdgtfArc(Arc arc);
        ISdgtfBezierCurve SdgtfBezierCurve(NurbsCurve crv, IEnumerable<ISdgtfTransform> transformations);
        ISdgtfCircle SdgtfCircle(Circle circle);
        ISdgtfCylinder SdgtfCylinder(Cylinder cyl);
        ISdgtfPointArray SdgtfPointArray(IEnumerable<Point3d> points, IEnumerable<ISdgtfTransform> transformations);
        ISdgtfPolyline SdgtfPolyline(Polyline polyline, IEnumerable<ISdgtfTransform> transformations);
        ISdgtfSphere SdgtfSphere(Sphere sphere);
        ISdgtfSurfacePatch SdgtfSurfacePatch(NurbsSurface srf, IEnumerable<ISdgtfTransform> transformations);
        ISdgtfTransform SdgtfTransform(Transform transform);
    }
}
