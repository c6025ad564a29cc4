/*
 * Converts Rhino primitives into sdgTF components as they are added, keeping one list per kind and
 * a running union of their bounds. CreateAsset packs all the lists into one binary sdgTF asset.
 * The dependencies arrive as settable properties and must be set before AddGeometry, BoundingBox
 * or CreateAsset is used. AddGeometry dispatches on the runtime type, and a Rhino Point object is
 * reduced to its location, so it ends up as a one-point array.
 */
using RH = Rhino.Geometry;
using SDC = ElviDex.Common;
using System.Collections.Generic;
using ElviDex.Public.Extensions;
using ElviDex.Public.Geometry;
using ElviDex.Public.Assets;
using ElviDex.Public.Rhino.Sdgtf;
using ElviDex.Public.Sdgtf;

namespace ElviDex.Public.Rhino.Assets
{
    /// <summary>
    /// Takes the geometry that the sdgTF component factory converts (arcs, circles, cylinders,
    /// spheres, NURBS curves and surfaces, polylines and points) and writes it as an sdgTF block.
    /// Its items carry no transformations.
    /// </summary>
    public class RhSdgtfGeometryAssetBuilder : IRhSdgtfGeometryAssetBuilder
    {
        /// <summary>
        /// Created for the glTF mesh builder whose asset the sdgTF block is appended to; nothing
        /// is read from it here.
        /// </summary>
        public RhSdgtfGeometryAssetBuilder(IRhGltfMeshGeometryAssetBuilder rhGltfMeshGeometryAssetBuilder)
        {
        }

        /// <summary>
        /// Needed by AddGeometry for every accepted item.
        /// </summary>
        public IRhSdgtfComponentFactory RhSdgtfComponentFactory { private get; set; }

        /// <summary>
        /// Needed by CreateAsset for the buffer, the wrapped lists and the asset itself.
        /// </summary>
        public ISdgtfComponentFactory SdgtfComponentFactory { private get; set; }

        public IAssetTypedFactory AssetFactory { private get; set; }

        public SDC.Assets.IAssetUtilities AssetUtilities { private get; set; }

        public IBoundingBoxFactory BoundingBoxFactory { private get; set; }

        /// <summary>
        /// Filled only by AddGeometry and never cleared, so every CreateAsset writes everything
        /// added so far.
        /// </summary>
        private readonly List<ISdgtfPolyline> Polylines = new List<ISdgtfPolyline>();
        private readonly List<ISdgtfBezierCurve> BezierCurves = new List<ISdgtfBezierCurve>();
        private readonly List<ISdgtfPointArray> PointArrays = new List<ISdgtfPointArray>();
        private readonly List<ISdgtfSurfacePatch> SurfacePatches = new List<ISdgtfSurfacePatch>();
        private readonly List<ISdgtfSphere> Spheres = new List<ISdgtfSphere>();
        private readonly List<ISdgtfCylinder> Cylinders = new List<ISdgtfCylinder>();
        private readonly List<ISdgtfCircle> Circles = new List<ISdgtfCircle>();
        private readonly List<ISdgtfArc> Arcs = new List<ISdgtfArc>();

        /// <summary>
        /// Starts Unset, so HasBoundingBox stays false and BoundingBox returns the factory's empty
        /// box until an item has been added.
        /// </summary>
        private RH.BoundingBox RhBoundingBox { get; set; } = RH.BoundingBox.Unset;

        /// <inheritdoc />
        public bool HasBoundingBox => RhBoundingBox.IsValid;

        /// <inheritdoc />
        public IBoundingBox BoundingBox => HasBoundingBox ?
            BoundingBoxFactory.BoundingBox(RhBoundingBox.Min.ToDoubleArray(), RhBoundingBox.Max.ToDoubleArray()) :
            BoundingBoxFactory.BoundingBox();

        /// <inheritdoc />
        public bool HasGeometry => Polylines.Count + BezierCurves.Count + PointArrays.Count + SurfacePatches.Count
            + Spheres.Count + Cylinders.Count + Circles.Count + Arcs.Count > 0;

        /// <inheritdoc />
        public bool IsSupportedGeometry(object geometry)
        {
            // The object is type-tested, so a curve must already be a NurbsCurve: a LineCurve or
            // PolylineCurve is refused, and AddGeometry returns false for it as well.
            return geometry is RH.Arc || geometry is RH.Circle || geometry is RH.Cylinder || geometry is RH.Sphere
                || geometry is RH.NurbsCurve || geometry is RH.NurbsSurface || geometry is RH.Polyline || geometry is RH.Point3d
                || geometry is RH.Point;
        }

        /// <inheritdoc />
        /// <remarks>sdgTF items have no names, so the group is not kept.</remarks>
        public bool AddGeometry(object geometry, string group)
        {
            // Every case that breaks assigns bbox; the Point case and the default case return
            // before the union.
            RH.BoundingBox bbox;
            switch (geometry)
            {
                case RH.Arc arc:
                    Arcs.Add(RhSdgtfComponentFactory.SdgtfArc(arc));
                    bbox = arc.BoundingBox();
                    break;
                case RH.Circle circle:
                    Circles.Add(RhSdgtfComponentFactory.SdgtfCircle(circle));
                    bbox = circle.BoundingBox;
                    break;
                case RH.Cylinder cylinder:
                    Cylinders.Add(RhSdgtfComponentFactory.SdgtfCylinder(cylinder));
                    // A cylinder is the hull of its two end circles, so the union of their boxes
                    // bounds it; radius 1 along Z from 0 to 5 gives (-1,-1,0) to (1,1,5).
                    bbox = RH.BoundingBox.Union(cylinder.CircleAt(cylinder.Height1).BoundingBox, cylinder.CircleAt(cylinder.Height2).BoundingBox);
                    break;
                case RH.Sphere sphere:
                    Spheres.Add(RhSdgtfComponentFactory.SdgtfSphere(sphere));
                    var radius = new RH.Vector3d(sphere.Radius, sphere.Radius, sphere.Radius);
                    // Axis-aligned cube around the centre: centre (2,0,0) with radius 3 gives
                    // (-1,-3,-3) to (5,3,3).
                    bbox = new RH.BoundingBox(sphere.Center + -radius, sphere.Center + radius);
                    break;
                case RH.NurbsCurve curve:
                    // The NURBS curve goes to the Bezier converter whole; GetBoundingBox(true)
                    // asks for the accurate box rather than the control-point box.
                    BezierCurves.Add(RhSdgtfComponentFactory.SdgtfBezierCurve(curve, null));
                    bbox = curve.GetBoundingBox(true);
                    break;
                case RH.NurbsSurface surface:
                    SurfacePatches.Add(RhSdgtfComponentFactory.SdgtfSurfacePatch(surface, null));
                    bbox = surface.GetBoundingBox(true);
                    break;
                case RH.Polyline polyline:
                    Polylines.Add(RhSdgtfComponentFactory.SdgtfPolyline(polyline, null));
                    bbox = polyline.BoundingBox;
                    break;
                case RH.Point3d point:
                    // Each point becomes its own one-element array, so adding n points gives n
                    // arrays rather than one.
                    PointArrays.Add(RhSdgtfComponentFactory.SdgtfPointArray(new[] { point }, null));
                    bbox = new RH.BoundingBox(point, point);
                    break;
                case RH.Point pointObject:
                    // Recurses with the Point3d location, so the list and the bounds are handled
                    // by the case above.
                    return AddGeometry(pointObject.Location, group);
                default:
                    return false;
            }

            // The running box grows by the box of each accepted item.
            RhBoundingBox = RH.BoundingBox.Union(RhBoundingBox, bbox);
            return true;
        }

        /// <inheritdoc />
        public IAsset CreateAsset()
        {
            // A new buffer is made on each call; the first four lists go in as they are, while
            // spheres, cylinders, circles and arcs are wrapped in the factory's list types.
            var asset = SdgtfComponentFactory.SdgtfAsset(SdgtfComponentFactory.SdgtfBuffer(),
                Polylines, BezierCurves, PointArrays, SurfacePatches,
                SdgtfComponentFactory.SdgtfSphereList(Spheres), SdgtfComponentFactory.SdgtfCylinderList(Cylinders),
                SdgtfComponentFactory.SdgtfCircleList(Circles), SdgtfComponentFactory.SdgtfArcList(Arcs));
            // The binary sdgTF bytes become an asset with the extension sdgtf, and its content
            // type comes from AssetUtilities for that name, with application/octet-stream as the
            // second argument.
            return AssetFactory.CreateAsset(asset.CreateBinarySdgtf(),
                AssetUtilities.ContentTypeFromFileName("sdgtf", "application/octet-stream"), "sdgtf");
        }
    }
}
