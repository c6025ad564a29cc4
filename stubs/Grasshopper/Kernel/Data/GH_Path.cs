// Stand-in for Grasshopper's GH_Path: an immutable list of indices that addresses a branch.
using System;
using System.Linq;

namespace Grasshopper.Kernel.Data
{
    public class GH_Path : IComparable<GH_Path>
    {
        private readonly int[] m_indices;

        public GH_Path(int index)
        {
            m_indices = new[] { index };
        }

        /// <summary>No indices (or null) make the empty path {}.</summary>
        public GH_Path(params int[] indices)
        {
            m_indices = indices == null ? new int[0] : (int[])indices.Clone();
        }

        public int[] Indices => (int[])m_indices.Clone();

        internal GH_Path AppendElement(int index) => new GH_Path(m_indices.Concat(new[] { index }).ToArray());

        /// <summary>Index by index; a path that is the prefix of another comes first.</summary>
        public int CompareTo(GH_Path other)
        {
            if (other == null)
                return 1;
            for (int i = 0; i < Math.Min(m_indices.Length, other.m_indices.Length); i++)
            {
                if (m_indices[i] != other.m_indices[i])
                    return m_indices[i].CompareTo(other.m_indices[i]);
            }
            return m_indices.Length.CompareTo(other.m_indices.Length);
        }

        public override bool Equals(object obj) => obj is GH_Path other && m_indices.SequenceEqual(other.m_indices);

        public override int GetHashCode() => m_indices.Aggregate(17, (hash, i) => hash * 31 + i);

        public override string ToString() => "{" + string.Join(";", m_indices) + "}";
    }

    public enum GH_DataComparison
    {
        Smaller_or_Equal,
        Greater_Than
    }
}
