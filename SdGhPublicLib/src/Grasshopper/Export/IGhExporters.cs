/*
 * Declares a general exporter, which turns a parameter's data into assets by file type or by
 * options, and a geometry exporter, which bakes a document object into a Rhino document and
 * exports it. Both report the formats they support.
 */
using System.Collections.Generic;
using Grasshopper.Kernel;
using Rhino;
using Rhino.DocObjects;
using ElviDex.Public.Assets;
using ElviDex.Public.Export;
using ElviDex.Public.Rhino.Export;

namespace ElviDex.Public.Grasshopper.Export
{
  public interface IGhGeneralExporter
  {
    IEnumerable<IAsset> ExportData(IGH_Param param, string fileType);
    IEnumerable<IAsset> ExportData(IGH_Param param, IExportOptions options);
    bool IsSupported(ExportFormat format);
    bool IsSupported(string fileType);
  }

  public interface IGhGeometryExporter
  {
    IEnumerable<IAsset> BakeAndExportGeometry(IGH_DocumentObject docObj, string fileType, RhinoDoc doc, ObjectAttributes att, IRhObjectExporterOptions options = null);
    bool IsSupported(ExportFormat format);
    bool IsSupported(string format);
  }
}
