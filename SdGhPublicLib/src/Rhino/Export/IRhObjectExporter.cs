using System;
using System.Collections.Generic;
using ElviDex.Public.Export;
using Rhino;
using Rhino.DocObjects;

namespace ElviDex.Public.Rhino.Export
{
    public interface IRhObjectExporter
    {
        /// <summary>
        /// This overload takes no options.
        /// </summary>
        ExportStatus ExportObjects(RhinoDoc doc, IEnumerable<Guid> obj_ids, string filepath);
        ExportStatus ExportObjects(RhinoDoc doc, IEnumerable<Guid> ids, string filepath, IRhObjectExporterOptions options);
        bool IsSupported(ExportFormat format);
        bool IsSupported(string fileType);
    }

    public interface IRhObjectExporterOptions : IExportOptions
    {
        IEnumerable<ObjectType> GetSupportedRhinoObjectTypes();
        /// <summary>
        /// By default it saves small, with full data and plugin data, and without textures or
        /// notes.
        /// </summary>
        string GetRhinoExportCommand(string filePath, bool saveSmall = true, bool geometryOnly = false, bool saveTextures = false, bool saveNotes = false, bool savePluginData = true);
        string GetUserOptionsString();
        string GetUnmodifiableOptionsString();
        string GetOptionsString();
    }
}
