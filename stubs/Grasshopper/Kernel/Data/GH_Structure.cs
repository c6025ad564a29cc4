// Stand-in for Grasshopper's data trees: GH_Structure<T>, IGH_Structure and the branch map
// they and Grasshopper.DataTree<T> keep.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel.Data
{
    public interface IGH_Structure
    {
        int PathCount { get; }
        IList<GH_Path> Paths { get; }
        GH_Path get_Path(int index);
        IList get_Branch(int index);
        IList get_Branch(GH_Path path);
        IEnumerable<IGH_Goo> AllData(bool skipNulls);
        void Flatten(GH_Path path);
        void Graft();
    }

    /// <summary>Branches sorted by path; each branch is a live list (nulls allowed).</summary>
    internal class GH_BranchMap<T>
    {
        internal SortedList<GH_Path, List<T>> Branches = new SortedList<GH_Path, List<T>>();

        internal List<T> EnsurePath(GH_Path path)
        {
            path = path ?? new GH_Path();
            if (!Branches.TryGetValue(path, out var branch))
            {
                branch = new List<T>();
                Branches.Add(path, branch);
            }
            return branch;
        }

        /// <summary>The last branch, or {0} when there is none.</summary>
        internal List<T> LastBranch() => Branches.Count == 0 ? EnsurePath(new GH_Path(0)) : Branches.Values[Branches.Count - 1];

        internal IEnumerable<T> All() => Branches.Values.SelectMany(b => b);
    }

    public class GH_Structure<T> : IGH_Structure, IEnumerable<T> where T : IGH_Goo
    {
        private GH_BranchMap<T> m_data = new GH_BranchMap<T>();

        public void Append(T data) => m_data.LastBranch().Add(data);

        public void Append(T data, GH_Path path) => m_data.EnsurePath(path).Add(data);

        public void AppendRange(IEnumerable<T> data) => m_data.LastBranch().AddRange(data);

        /// <summary>Creates the branch also for an empty range, so the tree keeps its shape.</summary>
        public void AppendRange(IEnumerable<T> data, GH_Path path) => m_data.EnsurePath(path).AddRange(data);

        public int PathCount => m_data.Branches.Count;

        public IList<GH_Path> Paths => m_data.Branches.Keys;

        public GH_Path get_Path(int index) => m_data.Branches.Keys[index];

        public IList get_Branch(int index) => m_data.Branches.Values[index];

        /// <summary>The live branch, or null when the structure has no such path.</summary>
        public IList get_Branch(GH_Path path) => m_data.Branches.TryGetValue(path, out var branch) ? branch : null;

        public IEnumerable<IGH_Goo> AllData(bool skipNulls) => m_data.All().Cast<IGH_Goo>().Where(x => !skipNulls || x != null);

        /// <summary>Every item, in path order, into one branch (null: {0}).</summary>
        public void Flatten(GH_Path path)
        {
            var items = m_data.All().ToList();
            m_data = new GH_BranchMap<T>();
            m_data.EnsurePath(path ?? new GH_Path(0)).AddRange(items);
        }

        /// <summary>Every item into its own child branch {p;i}.</summary>
        public void Graft()
        {
            var old = m_data.Branches;
            m_data = new GH_BranchMap<T>();
            foreach (var branch in old)
            {
                for (int i = 0; i < branch.Value.Count; i++)
                    m_data.EnsurePath(branch.Key.AppendElement(i)).Add(branch.Value[i]);
            }
        }

        internal void Clear() => m_data = new GH_BranchMap<T>();

        internal int DataCount => m_data.All().Count();

        public IEnumerator<T> GetEnumerator() => m_data.All().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
