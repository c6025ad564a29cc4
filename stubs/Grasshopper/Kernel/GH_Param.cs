// Stand-in for Grasshopper's parameters: IGH_Param, GH_Param<T> and GH_PersistentParam<T>.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GH_IO.Serialization;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;

namespace Grasshopper.Kernel
{
    public interface IGH_Param : IGH_DocumentObject
    {
        string Name { get; set; }
        new string Description { get; set; }
        GH_ParamAccess Access { get; set; }
        bool Optional { get; set; }
        int SourceCount { get; }
        void AddSource(IGH_Param source);
        void RemoveAllSources();
        IGH_Structure VolatileData { get; }
        void AddVolatileDataTree(IGH_Structure tree);
        void ExpireSolution(bool recompute);
    }

    public interface IGH_BakeAwareObject
    {
        bool IsBakeCapable { get; }
        void BakeGeometry(RhinoDoc doc, List<Guid> obj_ids);
        void BakeGeometry(RhinoDoc doc, ObjectAttributes att, List<Guid> obj_ids);
    }

    /// <summary>What the solve loop does with a parameter's data whatever its goo type.</summary>
    internal interface IGH_ParamData
    {
        void CollectData();
        void AppendData(IEnumerable data, GH_Path path);
    }

    public abstract class GH_Param<T> : GH_DocumentObject, IGH_Param, IGH_ParamData, IGH_BakeAwareObject where T : class, IGH_Goo
    {
        private readonly List<IGH_Param> m_sources = new List<IGH_Param>();
        private readonly GH_Structure<T> m_data = new GH_Structure<T>();

        protected GH_Param(GH_InstanceDescription tag) : base(tag)
        {
        }

        public GH_ParamAccess Access { get; set; }

        public bool Optional { get; set; }

        public int SourceCount => m_sources.Count;

        public void AddSource(IGH_Param source)
        {
            if (!m_sources.Contains(source))
                m_sources.Add(source);
        }

        public void RemoveAllSources() => m_sources.Clear();

        /// <summary>The live data of the last solution (or added with AddVolatileDataTree).</summary>
        public GH_Structure<T> VolatileData => m_data;

        IGH_Structure IGH_Param.VolatileData => m_data;

        /// <summary>Adds the tree's items, cast into T, under their paths; they stay the data until the param expires.</summary>
        public void AddVolatileDataTree(IGH_Structure tree)
        {
            for (int i = 0; i < tree.PathCount; i++)
                AppendData(tree.get_Branch(i), tree.get_Path(i));
        }

        /// <summary>Clears the data; with recompute, the document solves again.</summary>
        public void ExpireSolution(bool recompute)
        {
            m_data.Clear();
            if (recompute)
                OnPingDocument()?.NewSolution(false);
        }

        /// <summary>The data of the sources, or without sources the param's own data.</summary>
        void IGH_ParamData.CollectData()
        {
            if (m_sources.Count == 0)
            {
                CollectWithoutSources();
                return;
            }
            m_data.Clear();
            foreach (var source in m_sources)
                AddVolatileDataTree(source.VolatileData);
        }

        internal virtual void CollectWithoutSources()
        {
        }

        internal override void Solve()
        {
            foreach (var source in m_sources)
                OnPingDocument()?.Solve(source);
            ((IGH_ParamData)this).CollectData();
        }

        void IGH_ParamData.AppendData(IEnumerable data, GH_Path path) => AppendData(data, path);

        private void AppendData(IEnumerable data, GH_Path path) => m_data.AppendRange(data.Cast<object>().Select(ToGoo), path);

        protected virtual T PreferredCast(object data) => null;

        /// <summary>
        /// An item into T: a T as it is; else the preferred cast, new T().CastFrom, the item's
        /// CastTo; a raw value into a generic param is wrapped; what fits nothing is null.
        /// </summary>
        private T ToGoo(object data)
        {
            if (data == null)
                return null;
            if (data is T goo)
                return goo;
            var preferred = PreferredCast(data);
            if (preferred != null)
                return preferred;
            if (!typeof(T).IsAbstract && !typeof(T).IsInterface && typeof(T).GetConstructor(Type.EmptyTypes) != null)
            {
                var target = (T)Activator.CreateInstance(typeof(T));
                if (target.CastFrom(data))
                    return target;
            }
            if (data is IGH_Goo other)
                return other.CastTo(out T cast) ? cast : null;
            return Wrap(data) as T;
        }

        /// <summary>A raw value as the goo Grasshopper would give it.</summary>
        internal static IGH_Goo Wrap(object data)
        {
            switch (data)
            {
                case string s: return new GH_String(s);
                case double d: return new GH_Number(d);
                case int i: return new GH_Integer(i);
                case bool b: return new GH_Boolean(b);
                case Point3d p: return new GH_Point(p);
                case Vector3d v: return new GH_Vector(v);
                case Transform t: return new GH_Transform(t);
                default: return new GH_ObjectWrapper(data);
            }
        }

        public bool IsBakeCapable => m_data.Any(goo => (goo as IGH_BakeGeometry)?.Geometry != null);

        public void BakeGeometry(RhinoDoc doc, List<Guid> obj_ids) => BakeGeometry(doc, null, obj_ids);

        /// <summary>Adds each geometry item to the document's objects and lists the new ids.</summary>
        public void BakeGeometry(RhinoDoc doc, ObjectAttributes att, List<Guid> obj_ids)
        {
            foreach (var goo in m_data.OfType<IGH_BakeGeometry>())
            {
                var geometry = goo.Geometry;
                if (geometry != null)
                    obj_ids.Add(doc.Objects.Add(geometry, att));
            }
        }
    }

    public abstract class GH_PersistentParam<T> : GH_Param<T> where T : class, IGH_Goo
    {
        protected GH_PersistentParam(GH_InstanceDescription tag) : base(tag)
        {
        }

        protected GH_PersistentParam(string name, string nickname, string description, string category, string subCategory)
            : base(new GH_InstanceDescription(name, nickname, description, category, subCategory))
        {
        }

        /// <summary>Values set by code or read from a file: the data when the param has no sources.</summary>
        public GH_Structure<T> PersistentData { get; } = new GH_Structure<T>();

        protected abstract GH_GetterResult Prompt_Singular(ref T value);

        protected abstract GH_GetterResult Prompt_Plural(ref List<T> values);

        internal override void CollectWithoutSources()
        {
            if (PersistentData.DataCount == 0)
                return;
            VolatileData.Clear();
            for (int i = 0; i < PersistentData.PathCount; i++)
                VolatileData.AppendRange(PersistentData.get_Branch(i).Cast<T>(), PersistentData.get_Path(i));
        }

        /// <summary>Writes each persistent item through its own Write, under its path.</summary>
        public override bool Write(GH_IWriter writer)
        {
            if (writer is GH_Chunk chunk)
            {
                var data = chunk.CreateChunk("PersistentData");
                for (int i = 0; i < PersistentData.PathCount; i++)
                {
                    foreach (T goo in PersistentData.get_Branch(i))
                    {
                        var item = data.CreateChunk("Item");
                        item.SetString("Path", PersistentData.get_Path(i).ToString());
                        item.SetString("TypeName", goo?.TypeName ?? "null");
                        (goo as GH_IO.GH_ISerializable)?.Write(item);
                    }
                }
            }
            return base.Write(writer);
        }
    }
}
