/*
 * Exports chosen objects of a Rhino document to a file by selecting them and running a scripted
 * -_Export command. One overload derives the object types and fixed option text from the file
 * extension alone. The other takes an options object, sets up an ElviDex AutoCAD scheme for
 * DWG/DXF, and lets the options build the type list and command. Both refuse an existing file,
 * check the format, stop on any id not found in the document, and keep only objects of supported
 * types. They then select those objects, run the script with redraw off, clear the selection and
 * map the outcome to an ExportStatus.
 */
using ElviDex.Public.Export;
using ElviDex.Public.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino;
using Rhino.DocObjects;
using System.IO;

namespace ElviDex.Public.Rhino.Export
{
    public class RhObjectExporterSingleton : ExportBase, IRhObjectExporter
    {
        /// <summary>
        /// Must be assigned before either ExportObjects call, since both create their log message
        /// from it first.
        /// </summary>
        public ILogMessageCreator LogMessageCreator { get; set; }

        #region Exporting
        public ExportStatus ExportObjects(RhinoDoc doc, IEnumerable<Guid> obj_ids, string filepath)
        {
            // The log message is disposed on every return path; SetTimestampEnd is called only on
            // success.
            using (var msg = this.LogMessageCreator.Create(nameof(RhObjectExporterSingleton) + "." + nameof(ExportObjects)))
            {
                // An existing target file is never overwritten, and the call fails before the
                // document is touched.
                if (File.Exists(filepath))
                {
                    msg.Error("File already exists: " + filepath);
                    return ExportStatus.EXPORT_ERROR;
                }

                // Path.GetExtension keeps the dot, as in ".STEP"; it is stripped so that
                // IsSupported and the checks below see "STEP".
                var ext = Path.GetExtension(filepath);
                if (ext.StartsWith(".")) ext = ext.Substring(1);

                if(!IsSupported(ext))
                {
                    msg.Error("File type " + ext + " is not supported for export yet");
                    return ExportStatus.EXPORT_ERROR;
                }
                var supportedObjTypes = new List<ObjectType>();
                string formatOptions = "";

                // A path without an extension yields an empty string, which is rejected here.
                if (ext == null || ext == string.Empty)
                {
                    msg.Error("Error getting file extension for " + filepath);
                    return ExportStatus.EXPORT_ERROR;
                }

                // Lower-casing makes the comparisons below case-insensitive, so "STEP" matches
                // "step"; IsSupported above received the original case.
                ext = ext.ToLower();
                if (ext == "3dm")
                {
                    supportedObjTypes.Add(ObjectType.Point);
                    supportedObjTypes.Add(ObjectType.PointSet);
                    supportedObjTypes.Add(ObjectType.Curve);
                    supportedObjTypes.Add(ObjectType.Surface);
                    supportedObjTypes.Add(ObjectType.Brep);
                    supportedObjTypes.Add(ObjectType.Mesh);
                    supportedObjTypes.Add(ObjectType.Annotation);
                    supportedObjTypes.Add(ObjectType.TextDot);
                    supportedObjTypes.Add(ObjectType.Hatch);
                }
                else if (ext == "dxf" || ext == "dwg")
                {
                    supportedObjTypes.Add(ObjectType.Point);
                    supportedObjTypes.Add(ObjectType.Curve);
                    supportedObjTypes.Add(ObjectType.Surface);
                    supportedObjTypes.Add(ObjectType.Brep);
                    supportedObjTypes.Add(ObjectType.Mesh);
                    supportedObjTypes.Add(ObjectType.Annotation);
                    supportedObjTypes.Add(ObjectType.Hatch);

                    // The DWG/DXF scheme is fixed here; the options overload uses its own
                    // "ElviDex" scheme instead.
                    formatOptions = "_Scheme \"2007 Solids\" _Enter";
                }
                else if (ext == "stl")
                {
                    supportedObjTypes.Add(ObjectType.Mesh);
                    // The stl and obj strings also answer the meshing prompts. After the first
                    // _Enter they set polygon density 0 and fixed detailed and advanced values,
                    // and the closing _Enter tokens end the prompts.
                    formatOptions = "_ExportFileAs=_Binary _ExportUnfinishedObjects=_Yes _UseSimpleDialog=_No ";
                    formatOptions += "_Enter _PolygonDensity=0 ";
                    formatOptions += "_DetailedOptions _JaggedSeams=_No _PackTextures=_Yes _Refine=_No _SimplePlane=_Yes ";
                    formatOptions += "_AdvancedOptions _Angle=0 _AspectRatio=0 _Distance=0 _Density=0 _Grid=0 _MaxEdgeLength=0 _MinEdgeLength=0 _Enter _Enter";
                }
                else if (ext == "obj")
                {
                    supportedObjTypes.Add(ObjectType.Mesh);
                    // Obj output is fixed to LF line endings, no object, group or layer names, a
                    // write precision of 10 and preserved n-gons; this overload offers no way to
                    // change them.
                    formatOptions = "_Geometry=_Mesh _EndOfLine=_LF _ExportRhinoObjectNames=_DoNotExportObjectNames _ExportRhinoGroupOrLayerNames=_DoNotExportGroupNames _ExportMeshTextureCoordinates=_Yes _ExportMeshVertexNormals=_Yes ";
                    formatOptions += "_NgonMode=_Preserve ";
                    formatOptions += "_ExportMaterialDefinitions=_No _YUp=_No _WrapLongLines=_No _VertexWelding=_Unmodified _WritePrecision=10 _Enter _PolygonDensity=0 ";
                    
                    formatOptions += "_DetailedOptions _JaggedSeams=_No _PackTextures=_Yes _Refine=_No _SimplePlane=_Yes ";
                    formatOptions += "_AdvancedOptions _Angle=0 _AspectRatio=0 _Distance=0 _Density=0 _Grid=0 _MaxEdgeLength=0 _MinEdgeLength=0 _Enter _Enter";
                }
                else if (ext == "stp" || ext == "step")
                {
                    supportedObjTypes.Add(ObjectType.Point);
                    supportedObjTypes.Add(ObjectType.Curve);
                    supportedObjTypes.Add(ObjectType.Surface);
                    supportedObjTypes.Add(ObjectType.Brep);
                    // Both stp and step use the AP214 automotive design schema without
                    // parameter-space curves.
                    formatOptions = "_Schema _AP214AutomotiveDesign _ExportParameterSpaceCurves=_No _Enter";
                }
                else
                {
                    // Any extension without a branch above ends here, even one that IsSupported
                    // accepted.
                    msg.Error("File type " + ext + " is not supported for export yet");
                    return ExportStatus.EXPORT_ERROR;
                }

                var ids = new List<Guid>();
                // A single id missing from the document aborts the whole export with nothing
                // selected or written, while found objects of other types are skipped without a
                // message.
                foreach (var guid in obj_ids)
                {
                    var obj = doc.Objects.Find(guid);
                    if (obj == null)
                    {
                        msg.Error("Object " + guid.ToString() + " does not exist");
                        return ExportStatus.EXPORT_ERROR;
                    }

                    if (supportedObjTypes.Contains(obj.ObjectType))
                    {
                        ids.Add(guid);
                    }
                }

                // When only unsupported types were given, no file is written and a separate
                // success status is returned without logging an error.
                if (ids.Count <= 0)
                {
                    return ExportStatus.EXPORT_SUCCESS_NOOBJECTS;
                }

                // Export acts on the current selection, so the kept ids replace whatever was
                // selected right before the script runs, with redraw off during the swap.
                doc.Views.RedrawEnabled = false;
                doc.Objects.UnselectAll();
                doc.Objects.Select(ids);

                // The quoted path is followed by the format options, as in -_Export ... "part.stp"
                // _Schema _AP214AutomotiveDesign _ExportParameterSpaceCurves=_No _Enter.
                var cmd = "-_Export _SaveSmall=_Yes _GeometryOnly=_No SaveTextures=_No _SavePlugInData=_No";
                cmd += " \"" + filepath + "\"";
                if (formatOptions.Length > 0)
                {
                    cmd += " " + formatOptions;
                }

                bool echoCommand = true;
                // A failed export script is reported as EXPORT_ERROR after the selection and
                // redraw are restored.
                bool exported = RhinoApp.RunScript(cmd, echoCommand);

                // The selection is cleared rather than set back to what it was before, and redraw
                // is turned on again whether or not the script succeeded.
                doc.Objects.UnselectAll();
                doc.Views.RedrawEnabled = true;

                if (!exported)
                {
                    msg.Error("Export command failed for " + filepath);
                    return ExportStatus.EXPORT_ERROR;
                }

                // Done
                msg.SetTimestampEnd();
                return ExportStatus.EXPORT_SUCCESS;
            }
        }

        public ExportStatus ExportObjects(RhinoDoc doc, IEnumerable<Guid> ids, string filepath, IRhObjectExporterOptions options)
        {
            using (var msg = this.LogMessageCreator.Create(nameof(RhObjectExporterSingleton) + "." + nameof(ExportObjects)))
            {
                if (File.Exists(filepath))
                {
                    msg.Error("File already exists: " + filepath);
                    return ExportStatus.EXPORT_ERROR;
                }

                // Format and extension come from the options; the extension of filepath itself is
                // not compared with them.
                var format = options.GetExportFormat();
                var ext = options.GetFileExtension();

                if (!IsSupported(format))
                {
                    msg.Error("File type " + ext + " is not supported for export yet");
                    return ExportStatus.EXPORT_ERROR;
                }

                if (ext == null || ext == string.Empty)
                {
                    msg.Error("Error getting file extension for " + filepath);
                    return ExportStatus.EXPORT_ERROR;
                }

                if (format == ExportFormat.Dwg || format == ExportFormat.Dxf)
                {
                    // For Dwg and Dxf the user options go into an AutoCAD scheme named ElviDex,
                    // which is created, made current and then edited in that order.
                    // GetRhinoExportCommand then only names this scheme.
                    RhinoApp.RunScript("-_AcadSchemes _New ElviDex _Enter _Enter ", true);
                    RhinoApp.RunScript("-_AcadSchemes _Current ElviDex _Enter", true);
                    RhinoApp.RunScript("-_AcadSchemes _Edit " + options.GetUserOptionsString() + " _Enter _Enter", true);
                }

                var toExport = new List<Guid>();

                // The types depend on the options' current format; Stl, Obj, Dwf, Vrml and Fbx,
                // for example, allow meshes only.
                var objTypes = options.GetSupportedRhinoObjectTypes();
                foreach (var guid in ids)
                {
                    var obj = doc.Objects.Find(guid);
                    if (obj == null)
                    {
                        msg.Error("Object " + guid.ToString() + " does not exist");
                        return ExportStatus.EXPORT_ERROR;
                    }

                    if (objTypes.Contains(obj.ObjectType))
                    {
                        toExport.Add(guid);
                    }
                }

                // Unlike the path overload, this one logs an error but still returns
                // EXPORT_SUCCESS_NOOBJECTS.
                if (toExport.Count == 0)
                {
                    msg.Error("Error no allowed objects.");
                    return ExportStatus.EXPORT_SUCCESS_NOOBJECTS;
                }

                doc.Views.RedrawEnabled = false;
                doc.Objects.UnselectAll();
                doc.Objects.Select(toExport);

                // Uses the default flags of GetRhinoExportCommand, so plug-in data is saved here,
                // while the path overload sends _SavePlugInData=_No.
                string script = options.GetRhinoExportCommand(filepath);
                bool echoCommand = true;
                bool exported = RhinoApp.RunScript(script, echoCommand);

                // Cleanup runs before the result is checked, so a failed script still leaves
                // redraw on and nothing selected.
                doc.Objects.UnselectAll();
                doc.Views.RedrawEnabled = true;

                if (!exported)
                {
                    msg.Error("Export command failed for " + filepath);
                    return ExportStatus.EXPORT_ERROR;
                }

                // Done
                msg.SetTimestampEnd();
                return ExportStatus.EXPORT_SUCCESS;
            }
        }
        #endregion

        /// <summary>
        /// Geometry file formats are supported
        /// </summary>
        /// <param name="format"></param>
        /// <returns></returns>
        public override bool IsSupported(ExportFormat format)
        {
           // Any format that ExportUtilities classes as a geometry format is accepted.
           // GetRhinoExportCommand and GetSupportedRhinoObjectTypes still cover only the formats
           // they list.
           return ExportUtilities.IsGeometryFileFormat(format);
        }
    }
}
