/*
 * Forwards each call straight to the constructor of an internal sdgTF class. The primitive
 * constructors store the float arrays as given, so later changes to those arrays show through in
 * the created objects. A client builds primitives, groups them into lists, creates transformations
 * and a buffer, and finally passes them all to SdgtfAsset.
 */
using System.Collections.Generic;

namespace ElviDex.Public.Sdgtf
{
    /// <summary>
    /// Creates the internal sdgTF components for the library's clients.
    /// </summary>
    public class SdgtfComponentFactory : ISdgtfComponentFactory
    {
        public ISdgtfArc SdgtfArc(float[] center, float[] xAxis, float[] yAxis, float radius, float minAngle, float maxAngle) => new SdgtfArc(center, xAxis, yAxis, radius, minAngle, maxAngle);

        public ISdgtfCircle SdgtfCircle(float[] center, float[] xAxis, float[] yAxis, float radius) => new SdgtfCircle(center, xAxis, yAxis, radius);

        public ISdgtfSphere SdgtfSphere(float[] center, float radius) => new SdgtfSphere(center, radius);

        public ISdgtfCylinder SdgtfCylinder(float[] top, float[] bottom, float radius) => new SdgtfCylinder(top, bottom, radius);

        /// <summary>
        /// coordinates are flat x, y, z triples; the accessor count is the length divided by 3, so
        /// 9 floats give 3 points.
        /// </summary>
        public ISdgtfPolyline SdgtfPolyline(float[] coordinates, IEnumerable<ISdgtfTransform> transformations) => new SdgtfPolyline(coordinates, transformations);

        public ISdgtfPointArray SdgtfPointArray(float[] points, IEnumerable<ISdgtfTransform> transformations) => new SdgtfPointArray(points, transformations);

        public ISdgtfBezierCurve SdgtfBezierCurve(float[] points, float[] weights, float[] knots, uint degree, IEnumerable<ISdgtfTransform> transformations) => new SdgtfBezierCurve(points, weights, knots, degree, transformations);

        /// <summary>
        /// points holds countU times countV triples with v varying fastest, and weights holds one
        /// value per point, so a 2 x 3 patch needs 18 point floats and 6 weights.
        /// </summary>
        public ISdgtfSurfacePatch SdgtfSurfacePatch(float[] points, float[] weights, float[] knotsU, float[] knotsV, uint degreeU, uint degreeV, uint countU, uint countV, IEnumerable<ISdgtfTransform> transformations)
            => new SdgtfSurfacePatch(points, weights, knotsU, knotsV, degreeU, degreeV, countU, countV, transformations);

        /// <summary>
        /// The matrix is kept as given and written out as one JSON array.
        /// </summary>
        public ISdgtfTransform SdgtfTransform(float[] matrix) => new SdgtfTransform(matrix);

        public ISdgtfBuffer SdgtfBuffer() => new SdgtfBuffer();

        public ISdgtfArcList SdgtfArcList(IEnumerable<ISdgtfArc> arcs) => new SdgtfArcList(arcs);

        /// <summary>
        /// A null or empty sequence gives a list whose IsEmpty is true and which writes no
        /// accessor.
        /// </summary>
        public ISdgtfCircleList SdgtfCircleList(IEnumerable<ISdgtfCircle> circles) => new SdgtfCircleList(circles);

        public ISdgtfSphereList SdgtfSphereList(IEnumerable<ISdgtfSphere> spheres) => new SdgtfSphereList(spheres);

        public ISdgtfCylinderList SdgtfCylinderList(IEnumerable<ISdgtfCylinder> cylinders) => new SdgtfCylinderList(cylinders);

        /// <summary>
        /// Every argument must be non-null; the accessors are written into the buffer at once.
        /// </summary>
        public ISdgtfAsset SdgtfAsset(ISdgtfBuffer binaryBuffer, IEnumerable<ISdgtfPolyline> polylines, IEnumerable<ISdgtfBezierCurve> bezierCurves, IEnumerable<ISdgtfPointArray> pointArrays, IEnumerable<ISdgtfSurfacePatch> surfacePatches, ISdgtfSphereList spheres, ISdgtfCylinderList cylinders, ISdgtfCircleList circles, ISdgtfArcList arcs)
            => new SdgtfAsset(binaryBuffer, polylines, bezierCurves, pointArrays, surfacePatches, spheres, cylinders, circles, arcs);
    }
}
