using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace ElviDex.Public.Sdgtf
{
    /// <summary>
    /// A geometry whose data blocks each get an accessor, placed by its transformations (which
    /// may be null).
    /// </summary>
    internal abstract class SdgtfGeometryNode
    {
        protected SdgtfGeometryNode(string type, IEnumerable<ISdgtfTransform> transformations)
        {
            Id = new SdgtfPropertyId(type);
            Transformations = transformations;
        }

        public ISdgtfPropertyId Id { get; private set; }

        public IEnumerable<ISdgtfTransform> Transformations { get; private set; }

        public IEnumerable<ISdgtfAccessor> Accessors { get; private set; }

        /// <summary>
        /// The data blocks in buffer order. Count is the number of points for VEC3 blocks and the
        /// number of values for SCALAR blocks.
        /// </summary>
        protected abstract IEnumerable<(SdgtfAccessorName name, SdgtfAccessorType type, float[] values)> Blocks { get; }

        /// <summary>
        /// The values written beside the accessors and transformations.
        /// </summary>
        protected virtual JObject Header => new JObject();

        public void CreateAccessors(ISdgtfBuffer buffer)
        {
            Accessors = Blocks.Select(b => SdgtfFloatBlock.Append(buffer, b.values,
                (uint)(b.type == SdgtfAccessorType.VEC3 ? b.values.Length / 3 : b.values.Length), b.type, b.name)).ToList();
        }

        /// <summary>
        /// Accessors and transformations are referred to by their ids, so the asset numbers them
        /// first.
        /// </summary>
        public JObject ToJObject()
        {
            var json = Header;
            json["accessors"] = JObject.FromObject(Accessors.ToDictionary(a => a.Name.ToString(), a => a.Id.Value));
            if (Transformations != null && Transformations.Any())
                json["transformations"] = new JArray(Transformations.Select(t => t.Id.Value));
            return json;
        }
    }

    internal class SdgtfPolyline : SdgtfGeometryNode, ISdgtfPolyline
    {
        private readonly float[] coordinates;

        public SdgtfPolyline(float[] coordinates, IEnumerable<ISdgtfTransform> transformations) : base("polyline", transformations)
        {
            this.coordinates = coordinates;
        }

        protected override IEnumerable<(SdgtfAccessorName name, SdgtfAccessorType type, float[] values)> Blocks
            => new[] { (SdgtfAccessorName.POINTS, SdgtfAccessorType.VEC3, coordinates) };
    }

    internal class SdgtfPointArray : SdgtfGeometryNode, ISdgtfPointArray
    {
        private readonly float[] points;

        public SdgtfPointArray(float[] points, IEnumerable<ISdgtfTransform> transformations) : base("pointArray", transformations)
        {
            this.points = points;
        }

        protected override IEnumerable<(SdgtfAccessorName name, SdgtfAccessorType type, float[] values)> Blocks
            => new[] { (SdgtfAccessorName.POINTS, SdgtfAccessorType.VEC3, points) };
    }

    /// <summary>
    /// A rational curve: control points, one weight per point, the knots and the degree.
    /// </summary>
    internal class SdgtfBezierCurve : SdgtfGeometryNode, ISdgtfBezierCurve
    {
        private readonly float[] points, weights, knots;
        private readonly uint degree;

        public SdgtfBezierCurve(float[] points, float[] weights, float[] knots, uint degree, IEnumerable<ISdgtfTransform> transformations) : base("bezierCurve", transformations)
        {
            this.points = points;
            this.weights = weights;
            this.knots = knots;
            this.degree = degree;
        }

        protected override IEnumerable<(SdgtfAccessorName name, SdgtfAccessorType type, float[] values)> Blocks => new[]
        {
            (SdgtfAccessorName.POINTS, SdgtfAccessorType.VEC3, points),
            (SdgtfAccessorName.WEIGHTS, SdgtfAccessorType.SCALAR, weights),
            (SdgtfAccessorName.KNOTS, SdgtfAccessorType.SCALAR, knots)
        };

        protected override JObject Header => new JObject { ["degree"] = degree };
    }

    /// <summary>
    /// A rational surface: countU x countV control points (v fastest), one weight per point, the
    /// knots and the degree in both directions.
    /// </summary>
    internal class SdgtfSurfacePatch : SdgtfGeometryNode, ISdgtfSurfacePatch
    {
        private readonly float[] points, weights, knotsU, knotsV;
        private readonly uint degreeU, degreeV, countU, countV;

        public SdgtfSurfacePatch(float[] points, float[] weights, float[] knotsU, float[] knotsV, uint degreeU, uint degreeV, uint countU, uint countV, IEnumerable<ISdgtfTransform> transformations)
            : base("surfacePatch", transformations)
        {
            this.points = points;
            this.weights = weights;
            this.knotsU = knotsU;
            this.knotsV = knotsV;
            this.degreeU = degreeU;
            this.degreeV = degreeV;
            this.countU = countU;
            this.countV = countV;
        }

        protected override IEnumerable<(SdgtfAccessorName name, SdgtfAccessorType type, float[] values)> Blocks => new[]
        {
            (SdgtfAccessorName.POINTS, SdgtfAccessorType.VEC3, points),
            (SdgtfAccessorName.WEIGHTS, SdgtfAccessorType.SCALAR, weights),
            (SdgtfAccessorName.KNOTS_U, SdgtfAccessorType.SCALAR, knotsU),
            (SdgtfAccessorName.KNOTS_V, SdgtfAccessorType.SCALAR, knotsV)
        };

        protected override JObject Header => new JObject { ["degreeU"] = degreeU, ["degreeV"] = degreeV, ["countU"] = countU, ["countV"] = countV };
    }
}
