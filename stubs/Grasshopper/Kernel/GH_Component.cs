// Stand-in for Grasshopper's GH_Component: registers its params and, when solved, runs
// SolveInstance once per item, list or tree as the params' access asks.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel
{
    public abstract class GH_Component : GH_DocumentObject
    {
        private readonly Dictionary<GH_RuntimeMessageLevel, List<string>> m_messages = new Dictionary<GH_RuntimeMessageLevel, List<string>>();

        protected GH_Component(string name, string nickname, string description, string category, string subCategory)
            : base(new GH_InstanceDescription(name, nickname, description, category, subCategory))
        {
            Params = new GH_ComponentParamServer(this);
            RegisterInputParams(new GH_InputParamManager(this));
            RegisterOutputParams(new GH_OutputParamManager(this));
        }

        public GH_ComponentParamServer Params { get; }

        protected abstract void RegisterInputParams(GH_InputParamManager pManager);

        protected abstract void RegisterOutputParams(GH_OutputParamManager pManager);

        protected abstract void SolveInstance(IGH_DataAccess DA);

        public void AddRuntimeMessage(GH_RuntimeMessageLevel level, string text)
        {
            if (!m_messages.TryGetValue(level, out var list))
                m_messages[level] = list = new List<string>();
            list.Add(text);
        }

        /// <summary>The messages of the given level since the last solution started.</summary>
        public IList<string> RuntimeMessages(GH_RuntimeMessageLevel level) =>
            m_messages.TryGetValue(level, out var list) ? list.AsReadOnly() : new List<string>().AsReadOnly();

        internal override void Solve()
        {
            foreach (GH_DocumentObject input in Params.Input)
                input.Solve();
            ComputeData();
        }

        /// <summary>
        /// Runs SolveInstance over the collected inputs: branches pair by index (the last one
        /// repeats), item inputs give one run per item (longest list, the last item repeats),
        /// list inputs the whole branch, tree inputs the whole structure.
        /// </summary>
        public void ComputeData()
        {
            m_messages.Clear();
            foreach (var output in Params.Output)
                output.ExpireSolution(false);
            foreach (var input in Params.Input)
            {
                if (!input.Optional && !input.VolatileData.AllData(false).Any())
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Input parameter " + input.NickName + " failed to collect data");
                    return;
                }
            }
            var driving = Params.Input.Where(p => p.Access != GH_ParamAccess.tree).OrderByDescending(p => p.VolatileData.PathCount).FirstOrDefault();
            int branches = Math.Max(1, driving?.VolatileData.PathCount ?? 0);
            int iteration = 0;
            for (int b = 0; b < branches; b++)
            {
                var path = driving != null && driving.VolatileData.PathCount > 0 ? driving.VolatileData.get_Path(b) : new GH_Path(0);
                var items = Params.Input.Where(p => p.Access == GH_ParamAccess.item).Select(p => Branch(p, b)?.Count ?? 0).DefaultIfEmpty(1).Max();
                items = Math.Max(1, items);
                for (int k = 0; k < items; k++)
                {
                    var access = new GH_DataAccess(this, b, k, items > 1 ? path.AppendElement(k) : path, path, iteration++);
                    try
                    {
                        SolveInstance(access);
                    }
                    catch (Exception e)
                    {
                        // Only the exception's message is recorded, where Grasshopper puts a
                        // "Solution exception:" prefix before it, so a check on this text sees no
                        // prefix.
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, e.Message);
                    }
                }
            }
        }

        /// <summary>The input's branch for branch index b (the last branch repeats), null when it has none.</summary>
        internal static IList Branch(IGH_Param input, int b)
        {
            var data = input.VolatileData;
            return data.PathCount == 0 ? null : data.get_Branch(Math.Min(b, data.PathCount - 1));
        }

        /// <summary>Adds params to the component's inputs or outputs; each Add returns the new param's index.</summary>
        public abstract class GH_ParamManager
        {
            private readonly GH_Component m_owner;
            internal readonly List<IGH_Param> m_params;

            internal GH_ParamManager(GH_Component owner, List<IGH_Param> parameters)
            {
                m_owner = owner;
                m_params = parameters;
            }

            public int AddGenericParameter(string name, string nickname, string description, GH_ParamAccess access) =>
                AddParameter(new Param_GenericObject(), name, nickname, description, access);

            public int AddTextParameter(string name, string nickname, string description, GH_ParamAccess access) =>
                AddParameter(new Param_String(), name, nickname, description, access);

            public int AddTransformParameter(string name, string nickname, string description, GH_ParamAccess access) =>
                AddParameter(new Param_Transform(), name, nickname, description, access);

            public int AddParameter(IGH_Param param, string name, string nickname, string description, GH_ParamAccess access)
            {
                ((GH_DocumentObject)param).m_owner = m_owner;
                param.Name = name;
                param.NickName = nickname;
                param.Description = description;
                param.Access = access;
                m_params.Add(param);
                return m_params.Count - 1;
            }
        }

        public class GH_InputParamManager : GH_ParamManager
        {
            internal GH_InputParamManager(GH_Component owner) : base(owner, owner.Params.Input)
            {
            }

            public IGH_Param this[int index] => m_params[index];
        }

        public class GH_OutputParamManager : GH_ParamManager
        {
            internal GH_OutputParamManager(GH_Component owner) : base(owner, owner.Params.Output)
            {
            }
        }
    }

    public class GH_ComponentParamServer
    {
        private readonly GH_Component m_owner;

        internal GH_ComponentParamServer(GH_Component owner) => m_owner = owner;

        public List<IGH_Param> Input { get; } = new List<IGH_Param>();

        public List<IGH_Param> Output { get; } = new List<IGH_Param>();

        /// <summary>Appends the param as a new input; it takes part in the next solution.</summary>
        public bool RegisterInputParam(IGH_Param param)
        {
            if (Input.Contains(param))
                return false;
            ((GH_DocumentObject)param).m_owner = m_owner;
            Input.Add(param);
            return true;
        }

        /// <summary>Removes the input and its wires.</summary>
        public bool UnregisterInputParameter(IGH_Param param)
        {
            if (!Input.Remove(param))
                return false;
            param.RemoveAllSources();
            ((GH_DocumentObject)param).m_owner = null;
            return true;
        }
    }

    public interface IGH_DataAccess
    {
        bool GetData<T>(int index, ref T destination);
        bool GetDataList<T>(int index, List<T> list);
        bool GetDataTree<T>(int index, out GH_Structure<T> tree) where T : IGH_Goo;
        bool SetData(int index, object data);
        bool SetDataList(int index, IEnumerable data);
        /// <summary>The number of SolveInstance runs before this one in the current solution.</summary>
        int Iteration { get; }
    }

    /// <summary>One SolveInstance run: hands over the inputs' current data and collects the outputs'.</summary>
    internal class GH_DataAccess : IGH_DataAccess
    {
        private readonly GH_Component m_component;
        private readonly int m_branch;
        private readonly int m_item;
        private readonly GH_Path m_listPath;
        private readonly GH_Path m_itemPath;

        internal GH_DataAccess(GH_Component component, int branch, int item, GH_Path listPath, GH_Path itemPath, int iteration)
        {
            Iteration = iteration;
            m_component = component;
            m_branch = branch;
            m_item = item;
            m_listPath = listPath;
            m_itemPath = itemPath;
        }

        public int Iteration { get; }

        public bool GetData<T>(int index, ref T destination)
        {
            var branch = GH_Component.Branch(m_component.Params.Input[index], m_branch);
            if (branch == null || branch.Count == 0)
                return false;
            var item = branch[Math.Min(m_item, branch.Count - 1)];
            if (!TryConvert(item, out T value))
                return false;
            destination = value;
            return true;
        }

        public bool GetDataList<T>(int index, List<T> list)
        {
            var branch = GH_Component.Branch(m_component.Params.Input[index], m_branch);
            if (branch == null || branch.Count == 0)
                return false;
            foreach (var item in branch)
            {
                if (TryConvert(item, out T value) || (item == null && value == null))
                    list.Add(value);
            }
            return true;
        }

        public bool GetDataTree<T>(int index, out GH_Structure<T> tree) where T : IGH_Goo
        {
            var data = m_component.Params.Input[index].VolatileData;
            tree = data as GH_Structure<T>;
            if (tree != null)
                return true;
            tree = new GH_Structure<T>();
            for (int i = 0; i < data.PathCount; i++)
                tree.AppendRange(data.get_Branch(i).Cast<object>().Select(x => TryConvert(x, out T value) ? value : default), data.get_Path(i));
            return true;
        }

        public bool SetData(int index, object data) => SetDataList(index, new[] { data }, m_itemPath);

        public bool SetDataList(int index, IEnumerable data) => SetDataList(index, data, m_listPath);

        private bool SetDataList(int index, IEnumerable data, GH_Path path)
        {
            ((IGH_ParamData)m_component.Params.Output[index]).AppendData(data, path);
            return true;
        }

        /// <summary>An item as T: as it is, through its CastTo, or for goo T through new T().CastFrom.</summary>
        private static bool TryConvert<T>(object item, out T value)
        {
            value = default;
            if (item == null)
                return false;
            if (item is T t)
            {
                value = t;
                return true;
            }
            if (item is IGH_Goo goo && goo.CastTo(out value))
                return true;
            if (typeof(IGH_Goo).IsAssignableFrom(typeof(T)) && !typeof(T).IsAbstract && !typeof(T).IsInterface && typeof(T).GetConstructor(Type.EmptyTypes) != null)
            {
                var target = (T)Activator.CreateInstance(typeof(T));
                if (((IGH_Goo)target).CastFrom(item))
                {
                    value = target;
                    return true;
                }
            }
            value = default;
            return false;
        }
    }
}
