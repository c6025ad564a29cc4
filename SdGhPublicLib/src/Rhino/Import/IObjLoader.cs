using System.Collections.Generic;
using Rhino.Geometry;

namespace ElviDex.Public.Rhino.Import
{
    public interface IObjLoader
    {
        /// <summary>
        /// Each load takes either the whole text as one string or the text split into lines.
        /// </summary>
        bool LoadMultiple(string data, out List<Mesh> meshes, out List<string> names);
        bool LoadMultiple(IEnumerable<string> lineData, out List<Mesh> meshes, out List<string> names);
        Mesh Load(string data);
        Mesh Load(IEnumerable<string> lineData);
    }
}
