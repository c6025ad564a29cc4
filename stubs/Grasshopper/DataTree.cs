// Stand-in for Grasshopper's DataTree<T> and Instances.
using System.Collections.Generic;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;

namespace Grasshopper
{
    public class DataTree<T>
    {
        private readonly GH_BranchMap<T> m_data = new GH_BranchMap<T>();

        /// <summary>Appends to the last branch, creating {0} when the tree is empty.</summary>
        public void Add(T data) => m_data.LastBranch().Add(data);

        public void Add(T data, GH_Path path) => m_data.EnsurePath(path).Add(data);

        public List<T> EnsurePath(GH_Path path) => m_data.EnsurePath(path);

        public IList<GH_Path> Paths => m_data.Branches.Keys;
    }

    /// <summary>What the running Grasshopper holds; the host (or a test) sets the canvas.</summary>
    public static class Instances
    {
        public static GH_Canvas ActiveCanvas { get; set; }

        public static GH_DocumentServer DocumentServer { get; } = new GH_DocumentServer();
    }
}
