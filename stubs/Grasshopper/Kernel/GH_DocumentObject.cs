// Stand-in for Grasshopper's document objects (GH_DocumentObject and what describes them).
using System;
using System.Drawing;
using GH_IO.Serialization;
using Grasshopper.GUI.Canvas;

namespace Grasshopper.Kernel
{
    public enum GH_Exposure
    {
        primary,
        secondary,
        tertiary,
        quarternary,
        hidden,
        obscure
    }

    public enum GH_ParamAccess
    {
        item,
        list,
        tree
    }

    /// <summary>
    /// Only Warning and Error are defined here, while Grasshopper's enum also has Blank and Remark.
    /// </summary>
    public enum GH_RuntimeMessageLevel
    {
        Warning,
        Error
    }

    /// <summary>
    /// Only cancel is defined here, while Grasshopper's getter results also include success.
    /// </summary>
    public enum GH_GetterResult
    {
        cancel
    }

    public class GH_InstanceDescription
    {
        public GH_InstanceDescription(string name, string nickname, string description, string category, string subCategory)
        {
            Name = name;
            NickName = nickname;
            Description = description;
            Category = category;
            SubCategory = subCategory;
        }

        public string Name { get; }
        public string NickName { get; }
        public string Description { get; }
        public string Category { get; }
        public string SubCategory { get; }
    }

    public interface IGH_DocumentObject
    {
        string NickName { get; set; }
        string Description { get; }
        Guid InstanceGuid { get; }
        Guid ComponentGuid { get; }
        IGH_Attributes Attributes { get; }
        void CreateAttributes();
        GH_Document OnPingDocument();
    }

    public abstract class GH_DocumentObject : IGH_DocumentObject
    {
        protected IGH_Attributes m_attributes;

        /// <summary>The document the object was added to.</summary>
        internal GH_Document m_document;

        /// <summary>The component whose input or output this object is (null for floating objects).</summary>
        internal GH_DocumentObject m_owner;

        /// <summary>
        /// The description's Category and SubCategory are dropped here, while Grasshopper's
        /// GH_DocumentObject keeps them as properties.
        /// </summary>
        protected GH_DocumentObject(GH_InstanceDescription tag)
        {
            Name = tag.Name;
            NickName = tag.NickName;
            Description = tag.Description;
        }

        public string Name { get; set; }
        public string NickName { get; set; }
        public string Description { get; set; }

        public Guid InstanceGuid { get; } = Guid.NewGuid();

        public abstract Guid ComponentGuid { get; }

        public virtual GH_Exposure Exposure => GH_Exposure.primary;

        protected virtual Bitmap Icon => null;

        public IGH_Attributes Attributes => m_attributes;

        public virtual void CreateAttributes()
        {
            m_attributes = new GH_Attributes<IGH_DocumentObject>(this);
        }

        /// <summary>The document of the object, or of the component that owns it.</summary>
        public GH_Document OnPingDocument() => m_document ?? m_owner?.OnPingDocument();

        public virtual bool Write(GH_IWriter writer) => true;

        public virtual bool Read(GH_IReader reader) => true;

        /// <summary>The object's part of a document solution.</summary>
        internal virtual void Solve()
        {
        }
    }

    public interface IGH_Attributes
    {
        PointF Pivot { get; set; }
        void ExpireLayout();
        void PerformLayout();
    }

    /// <summary>Where the object sits on the canvas; headless, there is no layout and no drawing.</summary>
    public class GH_Attributes<T> : IGH_Attributes where T : IGH_DocumentObject
    {
        /// <summary>
        /// The owner is discarded here, whereas Grasshopper's GH_Attributes keeps it as its Owner.
        /// </summary>
        public GH_Attributes(T owner)
        {
        }

        public PointF Pivot { get; set; }

        public void ExpireLayout()
        {
        }

        public void PerformLayout()
        {
        }

        protected virtual void Render(GH_Canvas canvas, Graphics graphics, GH_CanvasChannel channel)
        {
        }
    }
}
