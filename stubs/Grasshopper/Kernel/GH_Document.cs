// Stand-in for Grasshopper's GH_Document (its objects, events and solution) and GH_DocumentIO.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using GH_IO.Serialization;

namespace Grasshopper.Kernel
{
    public class GH_DocObjectEventArgs : EventArgs
    {
    }

    public class GH_SolutionEventArgs : EventArgs
    {
    }

    public class GH_Document
    {
        private readonly List<IGH_DocumentObject> m_objects = new List<IGH_DocumentObject>();
        private HashSet<IGH_DocumentObject> m_solved;
        private bool m_modified;

        public Guid DocumentID { get; } = Guid.NewGuid();

        /// <summary>The file the document was saved to or opened from (null for a new document).</summary>
        public string FilePath { get; set; }

        /// <summary>The file name, with "*" when the document has changed since it was saved.</summary>
        public string DisplayName => (FilePath == null ? "unnamed" : Path.GetFileNameWithoutExtension(FilePath)) + (m_modified ? "*" : "");

        public IList<IGH_DocumentObject> Objects => m_objects.AsReadOnly();

        public event EventHandler<GH_DocObjectEventArgs> ObjectsAdded;

        public event EventHandler<GH_DocObjectEventArgs> ObjectsDeleted;

        public event EventHandler<GH_SolutionEventArgs> SolutionEnd;

        /// <summary>Inserts the object at index (Int32.MaxValue: at the end) and makes this its document.</summary>
        public bool AddObject(IGH_DocumentObject obj, bool update, int index)
        {
            if (obj == null || m_objects.Contains(obj))
                return false;
            m_objects.Insert(Math.Min(Math.Max(index, 0), m_objects.Count), obj);
            ((GH_DocumentObject)obj).m_document = this;
            m_modified = true;
            ObjectsAdded?.Invoke(this, new GH_DocObjectEventArgs());
            if (update)
                NewSolution(false);
            return true;
        }

        /// <summary>
        /// Solves every object in order, each after the objects its inputs come from, and raises
        /// SolutionEnd. With expireAllObjects, params lose the data added to them first.
        /// </summary>
        public void NewSolution(bool expireAllObjects)
        {
            if (expireAllObjects)
            {
                foreach (var param in m_objects)
                    (param as IGH_Param)?.ExpireSolution(false);
            }
            m_solved = new HashSet<IGH_DocumentObject>();
            try
            {
                foreach (var obj in m_objects)
                    Solve(obj);
            }
            finally
            {
                m_solved = null;
            }
            SolutionEnd?.Invoke(this, new GH_SolutionEventArgs());
        }

        /// <summary>Solves the object (for a component's param: the component) once per solution.</summary>
        internal void Solve(IGH_DocumentObject obj)
        {
            var solved = (obj as GH_DocumentObject)?.m_owner ?? obj as GH_DocumentObject;
            if (m_solved == null || solved == null || !m_solved.Add(solved))
                return;
            solved.Solve();
        }

        internal void Saved(string path)
        {
            FilePath = path;
            m_modified = false;
        }
    }

    /// <summary>Writes a document to a file: each object's type, ids, names and its own Write, as XML.</summary>
    public class GH_DocumentIO
    {
        private readonly GH_Document m_document;

        public GH_DocumentIO(GH_Document document)
        {
            m_document = document;
        }

        public bool SaveQuiet(string path)
        {
            var root = new GH_Chunk("Definition");
            root.SetString("DocumentID", m_document.DocumentID.ToString());
            foreach (var obj in m_document.Objects)
            {
                var chunk = root.CreateChunk("Object");
                chunk.SetString("Type", obj.GetType().FullName);
                chunk.SetString("ComponentGuid", obj.ComponentGuid.ToString());
                chunk.SetString("InstanceGuid", obj.InstanceGuid.ToString());
                chunk.SetString("NickName", obj.NickName);
                if (obj is GH_DocumentObject docObj && !docObj.Write(chunk))
                    return false;
            }
            try
            {
                using (var xml = XmlWriter.Create(path, new XmlWriterSettings { Indent = true }))
                    root.WriteXml(xml);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return false;
            }
            m_document.Saved(path);
            return true;
        }
    }
}
