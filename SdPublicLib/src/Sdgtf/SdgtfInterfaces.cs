/*
 * Declares the public sdgTF model: primitives, transformations, accessors, a growing binary buffer
 * and an asset that groups them. Geometry nodes and primitive lists write their float data into a
 * buffer through CreateAccessors, each block padded to start on a 4-byte boundary, and record its
 * position in an accessor. Their JSON then refers to those accessors and to transformations only
 * by id. Because of that, CreateAccessors must run before ToJObject, and the ids must be settled
 * before any JSON is written.
 */
using System.Collections.Generic;
using System.IO;
using ElviDex.Public.Misc;

namespace ElviDex.Public.Sdgtf
{
    /// <summary>Component type of an accessor, written to JSON as its GL code.</summary>
    public enum SdgtfAccessorComponentType
    {
        TYPE_FLOAT = 5126
    }

    /// <summary>Element type of an accessor, written to JSON by name.</summary>
    public enum SdgtfAccessorType
    {
        /// <summary>
        /// For VEC3 blocks Count is the number of triples and for SCALAR blocks the number of
        /// values. Primitive lists are the exception: they are SCALAR, with Count set to the number
        /// of records.
        /// </summary>
        SCALAR,
        VEC3
    }

    /// <summary>What an accessor holds; the name is its key in the JSON of its geometry.</summary>
    public enum SdgtfAccessorName
    {
        /// <summary>
        /// The member names are written verbatim as JSON keys through ToString, so renaming one
        /// changes the output format.
        /// </summary>
        ARCLIST,
        CIRCLELIST,
        SPHERELIST,
        CYLINDERLIST,
        POINTS,
        WEIGHTS,
        KNOTS,
        KNOTS_U,
        KNOTS_V
    }

    public interface ISdgtfPropertyId
    {
        object Value { get; }
        int Serial { get; set; }
        void Override(object value);
    }

    public interface ISdgtfEnumerableProperty
    {
        ISdgtfPropertyId Id { get; }
    }

    public interface ISdgtfBaseNode
    {
        IEnumerable<ISdgtfTransform> Transformations { get; }
    }

    public interface ISdgtfGeometryBase
    {
        IEnumerable<ISdgtfAccessor> Accessors { get; }
    }

    public interface ISdgtfBuffer
    {
        /// <summary>
        /// Append returns the byte offset where the data begins, which becomes the accessor's
        /// ByteOffset. FillToMultipleBytes(4) is called before each float block, so a block
        /// appended when ByteLength is 10 starts at 12.
        /// </summary>
        Stream Stream { get; }
        long ByteLength { get; }
        long Append(byte[] data, int offset, int count);
        long Append(IByteArray data, int offset = 0, int count = -1);
        uint FillToMultipleBytes(uint divisor);
    }

    public interface ISdgtfAccessor : ISdgtfEnumerableProperty, IJsonSerializable
    {
        /// <summary>
        /// ByteLength is four bytes per float, so a VEC3 block of 9 floats has ByteLength 36 and
        /// Count 3.
        /// </summary>
        long ByteOffset { get; }
        long ByteLength { get; }
        SdgtfAccessorComponentType ComponentType { get; }
        uint Count { get; }
        SdgtfAccessorType Type { get; }
        SdgtfAccessorName Name { get; }
    }

    public interface ISdgtfArc
    {
        float[] Center { get; }
        float[] Xaxis { get; }
        float[] Yaxis { get; }
        float Radius { get; }
        float MinAngle { get; }
        float MaxAngle { get; }
    }

    public interface ISdgtfCircle
    {
        /// <summary>
        /// Center and both axes are three floats each, since a circle list record is 10 floats: 3 +
        /// 3 + 3 plus the radius.
        /// </summary>
        float[] Center { get; }
        float[] Xaxis { get; }
        float[] Yaxis { get; }
        float Radius { get; }
    }

    public interface ISdgtfSphere
    {
        float[] Center { get; }
        float Radius { get; }
    }

    public interface ISdgtfCylinder
    {
        float[] Top { get; }
        float[] Bottom { get; }
        float Radius { get; }
    }

    /// <summary>A list written as one block of records with one accessor.</summary>
    public interface ISdgtfPrimitiveList : ISdgtfGeometryBase, IJsonSerializable
    {
        /// <summary>
        /// IsEmpty is true for a null or empty sequence; CreateAccessors then adds no block and
        /// leaves an empty accessor list.
        /// </summary>
        bool IsEmpty { get; }
        /// <summary>
        /// ToJObject reads Accessors, which stays null until CreateAccessors has run, so this must
        /// be called first.
        /// </summary>
        void CreateAccessors(ISdgtfBuffer buffer);
    }

    public interface ISdgtfArcList : ISdgtfPrimitiveList
    {
        IEnumerable<ISdgtfArc> Arcs { get; }
    }

    public interface ISdgtfCircleList : ISdgtfPrimitiveList
    {
        IEnumerable<ISdgtfCircle> Circles { get; }
    }

    public interface ISdgtfSphereList : ISdgtfPrimitiveList
    {
        IEnumerable<ISdgtfSphere> Spheres { get; }
    }

    public interface ISdgtfCylinderList : ISdgtfPrimitiveList
    {
        IEnumerable<ISdgtfCylinder> Cylinders { get; }
    }

    public interface ISdgtfTransform : ISdgtfEnumerableProperty, IJsonSerializable
    {
        /// <summary>
        /// Written to JSON as an id and the matrix as an array.
        /// </summary>
        float[] Matrix { get; }
    }

    /// <summary>A geometry with accessors of its own, placed by its transformations.</summary>
    public interface ISdgtfGeometryNode : ISdgtfEnumerableProperty, ISdgtfBaseNode, ISdgtfGeometryBase, IJsonSerializable
    {
        /// <summary>
        /// Writes one block per data array in a fixed order: points first, then weights and knots
        /// where the geometry has them. It replaces any earlier accessors.
        /// </summary>
        void CreateAccessors(ISdgtfBuffer buffer);
    }

    public interface ISdgtfPolyline : ISdgtfGeometryNode { }

    public interface ISdgtfPointArray : ISdgtfGeometryNode { }

    public interface ISdgtfBezierCurve : ISdgtfGeometryNode { }

    public interface ISdgtfSurfacePatch : ISdgtfGeometryNode { }

    public interface ISdgtfAsset : ISdgtfBaseNode, ISdgtfGeometryBase, IJsonSerializable
    {
        IEnumerable<ISdgtfPolyline> Polylines { get; }
        IEnumerable<ISdgtfBezierCurve> BezierCurves { get; }
        IEnumerable<ISdgtfPointArray> PointArrays { get; }
        IEnumerable<ISdgtfSurfacePatch> SurfacePatches { get; }
        ISdgtfSphereList Spheres { get; }
        ISdgtfCylinderList Cylinders { get; }
        ISdgtfCircleList Circles { get; }
        ISdgtfArcList Arcs { get; }
        ISdgtfBuffer BinaryBuffer { get; }
        Stream CreateBinarySdgtf();
    }

    /// <summary>
    /// Creates the sdgTF components; the classes themselves are internal to this library.
    /// </summary>
    public interface ISdgtfComponentFactory
    {
        ISdgtfArc SdgtfArc(float[] center, float[] xAxis, float[] yAxis, float radius, float minAngle, float maxAngle);
        ISdgtfCircle SdgtfCircle(float[] center, float[] xAxis, float[] yAxis, float radius);
        ISdgtfSphere SdgtfSphere(float[] center, float radius);
        ISdgtfCylinder SdgtfCylinder(float[] top, float[] bottom, float radius);
        ISdgtfPolyline SdgtfPolyline(float[] coordinates, IEnumerable<ISdgtfTransform> transformations);
        ISdgtfPointArray SdgtfPointArray(float[] points, IEnumerable<ISdgtfTransform> transformations);
        ISdgtfBezierCurve SdgtfBezierCurve(float[] points, float[] weights, float[] knots, uint degree, IEnumerable<ISdgtfTransform> transformations);
        ISdgtfSurfacePatch SdgtfSurfacePatch(float[] points, float[] weights, float[] knotsU, float[] knotsV, uint degreeU, uint degreeV, uint countU, uint countV, IEnumerable<ISdgtfTransform> transformations);
        ISdgtfTransform SdgtfTransform(float[] matrix);
        ISdgtfBuffer SdgtfBuffer();
        ISdgtfArcList SdgtfArcList(IEnumerable<ISdgtfArc> arcs);
        ISdgtfCircleList SdgtfCircleList(IEnumerable<ISdgtfCircle> circles);
        ISdgtfSphereList SdgtfSphereList(IEnumerable<ISdgtfSphere> spheres);
        ISdgtfCylinderList SdgtfCylinderList(IEnumerable<ISdgtfCylinder> cylinders);
        ISdgtfAsset SdgtfAsset(ISdgtfBuffer binaryBuffer, IEnumerable<ISdgtfPolyline> polylines, IEnumerable<ISdgtfBezierCurve> bezierCurves, IEnumerable<ISdgtfPointArray> pointArrays, IEnumerable<ISdgtfSurfacePatch> surfacePatches, ISdgtfSphereList spheres, ISdgtfCylinderList cylinders, ISdgtfCircleList circles, ISdgtfArcList arcs);
    }
}
