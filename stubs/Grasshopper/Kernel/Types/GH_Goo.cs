// Stand-in for Grasshopper's goo: the wrappers that carry values through parameters and cast
// them from and to other types.
using GH_IO;
using GH_IO.Serialization;

namespace Grasshopper.Kernel.Types
{
    public interface IGH_Goo
    {
        bool IsValid { get; }
        string TypeName { get; }
        string TypeDescription { get; }
        IGH_Goo Duplicate();
        bool CastFrom(object source);
        bool CastTo<T>(out T target);
    }

    public abstract class GH_Goo<T> : IGH_Goo, GH_ISerializable
    {
        protected T m_value;

        protected GH_Goo()
        {
        }

        protected GH_Goo(T value)
        {
            m_value = value;
        }

        /// <summary>Exactly what was set, never a copy.</summary>
        public virtual T Value
        {
            get => m_value;
            set => m_value = value;
        }

        public abstract bool IsValid { get; }
        public abstract string TypeName { get; }
        public abstract string TypeDescription { get; }
        public abstract IGH_Goo Duplicate();
        public abstract override string ToString();

        /// <summary>Stores a T, or the value of a goo that holds a T.</summary>
        public virtual bool CastFrom(object source)
        {
            if (Unwrap(source) is T value)
            {
                Value = value;
                return true;
            }
            return false;
        }

        /// <summary>The value when it is a Q (never the goo itself); else false, target unchanged.</summary>
        public virtual bool CastTo<Q>(ref Q target)
        {
            if (Value is Q value)
            {
                target = value;
                return true;
            }
            return false;
        }

        bool IGH_Goo.CastTo<Q>(out Q target)
        {
            target = default;
            return CastTo(ref target);
        }

        public virtual bool Write(GH_IWriter writer) => true;

        public virtual bool Read(GH_IReader reader) => true;

        /// <summary>The value a goo holds; anything else as it is.</summary>
        internal static object Unwrap(object source) => source is IGH_Goo goo && goo.CastTo(out object value) ? value : source;
    }
}
