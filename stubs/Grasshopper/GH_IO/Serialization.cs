// Stand-in for Grasshopper's GH_IO: values kept by name in a plain in-memory chunk.
using System;
using System.Collections.Generic;
using System.Xml;
using GH_IO.Serialization;

namespace GH_IO
{
    public interface GH_ISerializable
    {
        bool Write(GH_IWriter writer);
        bool Read(GH_IReader reader);
    }
}

namespace GH_IO.Serialization
{
    /// <summary>
    /// Grasshopper's GH_IO writer also has many more typed setters and creates child chunks, and
    /// its reader also finds child chunks; these interfaces offer only four values each, so child
    /// chunks come only from GH_Chunk.CreateChunk.
    /// </summary>
    public interface GH_IWriter
    {
        void SetString(string name, string value);
        void SetDouble(string name, double value);
        void SetInt32(string name, int value);
        void SetByteArray(string name, byte[] value);
    }

    public interface GH_IReader
    {
        bool ItemExists(string name);
        string GetString(string name);
        double GetDouble(string name);
        int GetInt32(string name);
        byte[] GetByteArray(string name);
    }

    /// <summary>
    /// A named chunk of values (name to typed value) with child chunks; both the writer and the
    /// reader. A missing item reads as an exception, as an archive with a wrong key would.
    /// </summary>
    public class GH_Chunk : GH_IWriter, GH_IReader
    {
        private readonly Dictionary<string, object> m_items = new Dictionary<string, object>();
        private readonly List<GH_Chunk> m_chunks = new List<GH_Chunk>();

        public GH_Chunk(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public GH_Chunk CreateChunk(string name)
        {
            var chunk = new GH_Chunk(name);
            m_chunks.Add(chunk);
            return chunk;
        }

        public void SetString(string name, string value) => m_items[name] = value;
        public void SetDouble(string name, double value) => m_items[name] = value;
        public void SetInt32(string name, int value) => m_items[name] = value;
        public void SetByteArray(string name, byte[] value) => m_items[name] = value;

        public bool ItemExists(string name) => m_items.ContainsKey(name);
        public string GetString(string name) => (string)Get(name);
        public double GetDouble(string name) => (double)Get(name);
        public int GetInt32(string name) => (int)Get(name);
        public byte[] GetByteArray(string name) => (byte[])Get(name);

        private object Get(string name)
        {
            if (!m_items.TryGetValue(name, out var value))
                throw new KeyNotFoundException("The chunk " + Name + " holds no item " + name);
            return value;
        }

        /// <summary>Writes the chunk and its children as XML elements.</summary>
        public void WriteXml(XmlWriter xml)
        {
            xml.WriteStartElement("chunk");
            xml.WriteAttributeString("name", Name);
            foreach (var item in m_items)
            {
                xml.WriteStartElement("item");
                xml.WriteAttributeString("name", item.Key);
                xml.WriteAttributeString("type", item.Value?.GetType().Name ?? "null");
                if (item.Value is byte[] bytes)
                    xml.WriteString(Convert.ToBase64String(bytes));
                else if (item.Value is double d)
                    xml.WriteString(d.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
                else if (item.Value != null)
                    xml.WriteString(Convert.ToString(item.Value, System.Globalization.CultureInfo.InvariantCulture));
                xml.WriteEndElement();
            }
            foreach (var chunk in m_chunks)
                chunk.WriteXml(xml);
            xml.WriteEndElement();
        }
    }
}
