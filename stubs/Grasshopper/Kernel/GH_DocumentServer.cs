// Stand-in for Grasshopper's GH_DocumentServer: the open documents, in the order they were added,
// with events when one is added or removed.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Grasshopper.Kernel
{
    public class GH_DocumentServer : IEnumerable<GH_Document>
    {
        private readonly List<GH_Document> m_documents = new List<GH_Document>();

        public event Action<GH_DocumentServer, GH_Document> DocumentAdded;

        public event Action<GH_DocumentServer, GH_Document> DocumentRemoved;

        public void AddDocument(GH_Document document)
        {
            if (document == null || m_documents.Contains(document))
                return;
            m_documents.Add(document);
            DocumentAdded?.Invoke(this, document);
        }

        public void RemoveDocument(GH_Document document)
        {
            if (m_documents.Remove(document))
                DocumentRemoved?.Invoke(this, document);
        }

        public IEnumerator<GH_Document> GetEnumerator() => m_documents.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
