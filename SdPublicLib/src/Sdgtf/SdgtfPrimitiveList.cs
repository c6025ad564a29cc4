using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace ElviDex.Public.Sdgtf
{
    /// <summary>
    /// A list of primitives written as one block of records, one accessor for the whole block.
    /// </summary>
    internal abstract class SdgtfPrimitiveList<T>
    {
        private readonly SdgtfAccessorName name;
        private readonly Func<T, IEnumerable<float>> record;

        protected SdgtfPrimitiveList(IEnumerable<T> items, SdgtfAccessorName name, Func<T, IEnumerable<float>> record)
        {
            Items = items;
            this.name = name;
            this.record = record;
        }

        protected IEnumerable<T> Items { get; private set; }

        public IEnumerable<ISdgtfAccessor> Accessors { get; private set; }

        public bool IsEmpty { get { return Items == null || !Items.Any(); } }

        /// <summary>
        /// Count is the number of records; an empty list gets no accessor.
        /// </summary>
        public void CreateAccessors(ISdgtfBuffer buffer)
        {
            var accessors = new List<ISdgtfAccessor>();
            if (!IsEmpty)
                accessors.Add(SdgtfFloatBlock.Append(buffer, Items.SelectMany(record).ToArray(), (uint)Items.Count(), SdgtfAccessorType.SCALAR, name));
            Accessors = accessors;
        }

        public JObject ToJObject()
        {
            return new JObject { ["accessors"] = JObject.FromObject(Accessors.ToDictionary(a => a.Name.ToString(), a => a.Id.Value)) };
        }
    }

    /// <summary>Records of 10 floats: center, x axis, y axis, radius.</summary>
    internal class SdgtfCircleList : SdgtfPrimitiveList<ISdgtfCircle>, ISdgtfCircleList
    {
        public SdgtfCircleList(IEnumerable<ISdgtfCircle> circles)
            : base(circles, SdgtfAccessorName.CIRCLELIST, c => c.Center.Concat(c.Xaxis).Concat(c.Yaxis).Concat(new[] { c.Radius })) { }

        public IEnumerable<ISdgtfCircle> Circles => Items;
    }

    /// <summary>Records of 4 floats: center, radius.</summary>
    internal class SdgtfSphereList : SdgtfPrimitiveList<ISdgtfSphere>, ISdgtfSphereList
    {
        public SdgtfSphereList(IEnumerable<ISdgtfSphere> spheres)
            : base(spheres, SdgtfAccessorName.SPHERELIST, s => s.Center.Concat(new[] { s.Radius })) { }

        public IEnumerable<ISdgtfSphere> Spheres => Items;
    }

    /// <summary>Records of 7 floats: top, bottom, radius.</summary>
    internal class SdgtfCylinderList : SdgtfPrimitiveList<ISdgtfCylinder>, ISdgtfCylinderList
    {
        public SdgtfCylinderList(IEnumerable<ISdgtfCylinder> cylinders)
            : base(cylinders, SdgtfAccessorName.CYLINDERLIST, c => c.Top.Concat(c.Bottom).Concat(new[] { c.Radius })) { }

        public IEnumerable<ISdgtfCylinder> Cylinders => Items;
    }
}
