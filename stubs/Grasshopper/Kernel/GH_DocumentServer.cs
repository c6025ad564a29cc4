// Stand-in for Grasshopper's GH_DocumentServer: the open documents (the stand-in opens none) and
// the events callers subscribe to.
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

        public IEnumerator<GH_Document> GetEnumerator() => m_documents.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
