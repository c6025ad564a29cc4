/*
 * Describes how Rhino objects are exported in a given file format and turns those settings into
 * the text of a scripted Rhino -_Export command. SetExportFormat records which user options each
 * format accepts. GetSupportedRhinoObjectTypes says which object types the format can take.
 * GetUserOptionsString and GetUnmodifiableOptionsString write the chosen properties and the fixed
 * per-format properties as space-separated _Key=Value tokens. GetRhinoExportCommand joins these
 * with the quoted file path and trailing _Enter tokens, in an order that differs by format. Every
 * method branches on GetExportFormat, so the format must be set before the other calls give useful
 * results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using ElviDex.Public.Misc;
using ElviDex.Public.Export;
using Rhino.DocObjects;

namespace ElviDex.Public.Rhino.Export
{
    /// <summary>
    /// Options for exporting objects from Rhino
    /// </summary>
    public class RhObjectExporterOptions : ExportOptionsBase, IRhObjectExporterOptions
    {
        public RhObjectExporterOptions() : base() { }

        /// <summary>
        /// Builds from another options instance through the base constructor; what is carried over
        /// is decided there.
        /// </summary>
        public RhObjectExporterOptions(IRhObjectExporterOptions options) : base(options) { }

        /// <summary>
        /// Returns a list of options that cannot be modified by the user
        /// </summary>
        /// <returns></returns>
        private IPropertyList GetUnmodifiableOptionsForFileFormat(int rhinoVersion)
        {
            // ElviDex requires specific options to be set for a couple of file formats

            var options = PropertyFactory.PropertyList();

            // Each case fills a fresh list of fixed key/value pairs for the current format.
            // NativeRhino and formats without a case give an empty list. Values are plain words
            // with no leading underscore; for example, Fbx under version 7 gives ExportLights=No,
            // ExportViews=No, ExportNurbsObjectsAs=Mesh and ExportMaterialsAs=Phong, in that
            // order.
            switch (GetExportFormat())
            {
                case ExportFormat.Dwf:
                    // Only version 7 adds these two entries; for any other version, Dwf
                    // contributes nothing.
                    if(rhinoVersion == 7)
                    {
                        // In Rhino 7, you have Lights and Views in the dialog for Dwf, here 
                        // they are called SaveLights and SaveViews.

                        options.AddProperty(PropertyFactory.Create("SaveLights", "No"));
                        options.AddProperty(PropertyFactory.Create("SaveViews", "No"));
                    }
                    break;

                case ExportFormat.Fbx:
                    if(rhinoVersion == 7)
                    {
                        // In Rhino 7, the properties are called differently.

                        options.AddProperty(PropertyFactory.Create("ExportLights", "No"));
                        options.AddProperty(PropertyFactory.Create("ExportViews", "No"));
                    }

                    // These two are added for every version, after any version-specific entries.
                    options.AddProperty(PropertyFactory.Create("ExportNurbsObjectsAs", "Mesh"));
                    options.AddProperty(PropertyFactory.Create("ExportMaterialsAs", "Phong"));
                    break;

                case ExportFormat.Stl:
                    options.AddProperty(PropertyFactory.Create("ExportUnfinishedObjects", "Yes"));
                    options.AddProperty(PropertyFactory.Create("UseSimpleDialog", "No")); // Simple dialog does not allow to configure polygon density, but with it set to "No" we need to enter _Enter anyways and the chances of that going wrong are higher.
                    // UseSimpleParameters is added only for version 6, after the two entries every
                    // Stl export gets.
                    if (rhinoVersion == 6) 
                    { 
                        options.AddProperty(PropertyFactory.Create("UseSimpleParameters", "No"));
                    }
                    break;
                case ExportFormat.StpStep:
                    if (rhinoVersion == 6)
                    {
                        options.AddProperty(PropertyFactory.Create("LetImportingApplicationSetColorForBlackObjects", "No"));    
                    }
                    break;
                case ExportFormat.Obj:
                    options.AddProperty(PropertyFactory.Create("Geometry", "Mesh"));
                    options.AddProperty(PropertyFactory.Create("ExportRhinoGroupOrLayerNames", "DoNotExportGroupNames"));
                    options.AddProperty(PropertyFactory.Create("ExportMaterialDefinitions", "No"));
                    options.AddProperty(PropertyFactory.Create("VertexWelding", "Unmodified"));

                    // The n-gon setting has a different key per version; versions other than 6 and
                    // 7 get neither key.
                    if(rhinoVersion == 6)
                    {
                        options.AddProperty(PropertyFactory.Create("CreateNGons", "No"));
                    } else if (rhinoVersion == 7)
                    {
                        options.AddProperty(PropertyFactory.Create("NgonMode", "Preserve"));                        
                    }
                    
                    break;
                // Dwg, Dxf, Stp, Vrml and Sketchup also have no case, so they fall to default and
                // return an empty list as well.
                case ExportFormat.NativeRhino:
                default:
                    break;
            }

            return options;
        }

        public override bool SetExportFormat(ExportFormat format)
        {
            // If the base rejects the format, nothing is registered and false is returned, so
            // PermittedInputs only grows for formats the base accepts.
            if (!base.SetExportFormat(format)) return false;

            // We add the permitted inputs depending on the format.

            switch (format)
            {
                // Each case registers key names with their expected value types for the new
                // format; NativeRhino accepts only an integer Version.
                case ExportFormat.NativeRhino:
                    PermittedInputs.Add("Version", typeof(int));
                    break;
                // Dwg and Dxf share one set of inputs. These are not written into the export
                // command but into the ElviDex AutoCAD scheme that the options overload of
                // RhObjectExporterSingleton.ExportObjects edits before exporting.
                case ExportFormat.Dwg:
                case ExportFormat.Dxf:
                    PermittedInputs.Add("SurfacesAs", typeof(DwgDxfSurfacesAs));
                    PermittedInputs.Add("MeshesAs", typeof(DwgDxfMeshesAs));
                    PermittedInputs.Add("Project", typeof(DwgDxfProject));
                    PermittedInputs.Add("FullLayerPaths", typeof(bool));
                    PermittedInputs.Add("ColorMethod", typeof(DwgDxfColorMethod));
                    PermittedInputs.Add("ArcNormals", typeof(DwgDxfArcNormals));
                    PermittedInputs.Add("UseLwPolys", typeof(bool));
                    
                    PermittedInputs.Add("LinesAs", typeof(DwgDxfLinesAs));
                    PermittedInputs.Add("ArcsAs", typeof(DwgDxfArcsAs));
                    PermittedInputs.Add("PolylinesAs", typeof(DwgDxfPolylinesAs));
                    PermittedInputs.Add("PolycurvesAs", typeof(DwgDxfPolycurvesAs));

                    // Angle, chord height and segment length each come as a Use flag plus a
                    // numeric value.
                    PermittedInputs.Add("UseMaxAngle", typeof(bool));
                    PermittedInputs.Add("MaxAngle", typeof(double));
                    PermittedInputs.Add("UseChordHeight", typeof(bool));
                    PermittedInputs.Add("ChordHeight", typeof(double));
                    PermittedInputs.Add("UseSegLength", typeof(bool));
                    PermittedInputs.Add("SegLength", typeof(double));

                    PermittedInputs.Add("ExplodePolycurves", typeof(bool));
                    PermittedInputs.Add("SplitAtKinks", typeof(bool));

                    PermittedInputs.Add("Simplify", typeof(bool));
                    PermittedInputs.Add("SimplifyTol", typeof(double));

                    break;
                case ExportFormat.Obj:
                    PermittedInputs.Add("EndOfLine", typeof(ObjEndOfLine));
                    PermittedInputs.Add("YUp", typeof(bool));
                    PermittedInputs.Add("WrapLongLines", typeof(bool));
                    PermittedInputs.Add("WritePrecision", typeof(int));
                    PermittedInputs.Add("ExportMeshTextureCoordinates", typeof(bool));
                    PermittedInputs.Add("ExportMeshVertexNormals", typeof(bool));
                    PermittedInputs.Add("ExportMeshVertexColors", typeof(bool));
                    PermittedInputs.Add("ExportOpenMeshes", typeof(bool));
                    PermittedInputs.Add("ExportRhinoObjectNames", typeof(ObjExportRhinoObjectNames));
                    break;
                case ExportFormat.Stl:
                    PermittedInputs.Add("ExportFileAs", typeof(StlExportFileAs));
                    break;
                // Stp and StpStep share these inputs, while GetUnmodifiableOptionsForFileFormat
                // has a case only for StpStep.
                case ExportFormat.Stp:
                case ExportFormat.StpStep:
                    PermittedInputs.Add("Schema", typeof(StpSchema));
                    PermittedInputs.Add("ExportParameterSpaceCurves", typeof(bool));
                    PermittedInputs.Add("SplitClosedSurfaces", typeof(bool));
                    break;
                case ExportFormat.Vrml:
                    PermittedInputs.Add("Title", typeof(string));
                    PermittedInputs.Add("Designer", typeof(string));
                    PermittedInputs.Add("Description", typeof(string));
                    PermittedInputs.Add("Copyright", typeof(string));
                    PermittedInputs.Add("LicenseTerms", typeof(string));
                    PermittedInputs.Add("Rating", typeof(string));
                    PermittedInputs.Add("MoveOutputToPositiveXYZOctant", typeof(bool));
                    break;
                // Fbx and Stl both accept ExportFileAs, with different enum types;
                // GetUserOptionsString moves any ExportFileAs entry to the end of the option
                // string.
                case ExportFormat.Fbx:
                    PermittedInputs.Add("YUp", typeof(bool));
                    PermittedInputs.Add("ExportVertexNormals", typeof(bool));
                    PermittedInputs.Add("ExportFileAs", typeof(FbxExportFileAs));
                    break;
                case ExportFormat.Sketchup:
                    PermittedInputs.Add("SaveAsType", typeof(SketchupSaveAsType));
                    PermittedInputs.Add("ExportPlanarRegionsAsPolygons", typeof(bool));
                    PermittedInputs.Add("CullUnnecessaryVertices", typeof(bool));
                    PermittedInputs.Add("MinimumFaceCount", typeof(int));
                    break;
                // Dwf and any other format without a case register nothing but still return true.
                default:
                    break;
            }

            return true;
        }

        /// <summary>
        /// Returns supported export Rhino object types
        /// </summary>
        /// <returns></returns>
        public IEnumerable<ObjectType> GetSupportedRhinoObjectTypes()
        {
            // A new list is built on each call. A format with no branch gives an empty list, which
            // makes the options overload of ExportObjects select nothing and return
            // EXPORT_SUCCESS_NOOBJECTS.
            var format = GetExportFormat();
            var list = new List<ObjectType>();

            if(GetExportFormat() == ExportFormat.NativeRhino)
            {
                // Native Rhino supports pretty much everything
                list.Add(ObjectType.Point);
                list.Add(ObjectType.PointSet);
                list.Add(ObjectType.Curve);
                list.Add(ObjectType.Surface);
                list.Add(ObjectType.Brep);
                list.Add(ObjectType.Mesh);
                list.Add(ObjectType.Annotation);
                list.Add(ObjectType.TextDot);
                list.Add(ObjectType.Hatch);
            }
            else if(GetExportFormat() == ExportFormat.Dwf)
            {
                // Dwf takes meshes only.
                list.Add(ObjectType.Mesh);
            }
            else if (GetExportFormat() == ExportFormat.Dwg || GetExportFormat() == ExportFormat.Dxf)
            {
                // These are the same seven types that the path-based ExportObjects uses for the
                // dwg and dxf extensions.
                list.Add(ObjectType.Point);
                list.Add(ObjectType.Curve);
                list.Add(ObjectType.Surface);
                list.Add(ObjectType.Brep);
                list.Add(ObjectType.Mesh);
                list.Add(ObjectType.Annotation);
                list.Add(ObjectType.Hatch);
            }
            else if (GetExportFormat() == ExportFormat.Stl || GetExportFormat() == ExportFormat.Obj)
            {
                // STL and OBJ

                list.Add(ObjectType.Mesh);
            }
            else if (GetExportFormat() == ExportFormat.Stp || GetExportFormat() == ExportFormat.StpStep)
            {
                // Step file: only the following types are possible (taken from Help):
                // Points
                // Curves
                // Surfaces and polysurfaces
                // Polylines

                list.Add(ObjectType.Point);
                list.Add(ObjectType.Curve);
                list.Add(ObjectType.Surface);
                list.Add(ObjectType.Brep);
            }
            else if (GetExportFormat() == ExportFormat.Vrml || GetExportFormat() == ExportFormat.Fbx)
            {
                list.Add(ObjectType.Mesh);
            }
            else if (format == ExportFormat.Sketchup)
            {
                list.Add(ObjectType.Mesh);
                list.Add(ObjectType.Surface);
                list.Add(ObjectType.Curve);
            }

            return list;
        }

        /// <summary>
        /// Returns the Rhino script command for exporting
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public string GetRhinoExportCommand(string filePath, bool saveSmall = true, bool geometryOnly = false, bool saveTextures = false, bool saveNotes = false, bool savePluginData = true)
        {
            // The path is wrapped in double quotes so that spaces inside it do not split it into
            // several command-line tokens.
            var format = GetExportFormat();
            filePath = "\"" + filePath + "\"";

            // The leading hyphen runs Export in its command-line form. Each flag becomes
            // _Name=_Yes or _No, so the defaults give -_Export _SaveSmall=_Yes _GeometryOnly=_No
            // _SaveTextures=_No _SaveNotes=_No _SavePlugInData=_Yes.
            var exportCommand = new StringBuilder("-_Export ");
            exportCommand.Append("_SaveSmall=" + BoolToString(saveSmall) + " ");
            exportCommand.Append("_GeometryOnly=" + BoolToString(geometryOnly) + " ");
            exportCommand.Append("_SaveTextures=" + BoolToString(saveTextures) + " ");
            exportCommand.Append("_SaveNotes=" + BoolToString(saveNotes) + " ");
            exportCommand.Append("_SavePlugInData=" + BoolToString(savePluginData));

            if (GetExportFormat() == ExportFormat.NativeRhino)
            {
                // For native 3dm the options come before the file name and no _Enter follows; the
                // quoted path ends the command.
                exportCommand.Append(" " + GetUserOptionsString() + " " + GetUnmodifiableOptionsString() + " " + filePath);
            }
            else if (GetExportFormat() == ExportFormat.Dwf)
            {
                // For the other formats the path comes first, then the options, then _Enter tokens
                // that end the prompts. Dwf, Obj, Stl and Fbx end with two _Enter tokens; Dwg,
                // Dxf, Stp, Vrml and Sketchup end with one.
                exportCommand.Append(" " + filePath + " " + GetUserOptionsString() + " " + GetUnmodifiableOptionsString() + " _Enter");
                exportCommand.Append(" _Enter");
            }
            else if (GetExportFormat() == ExportFormat.Dxf || GetExportFormat() == ExportFormat.Dwg)
            {
                // DWG and DXF options are not written here; they come from the "ElviDex" scheme
                // that ExportObjects sets up before running this command.
                exportCommand.Append(" " + filePath + " _Scheme \"ElviDex\" _Enter");
            }
            else if (GetExportFormat() == ExportFormat.Obj)
            {
                exportCommand.Append(" " + filePath + " " + GetUserOptionsString() + " " + GetUnmodifiableOptionsString() + " _Enter _Enter");
            }
            else if (GetExportFormat() == ExportFormat.Stl)
            {
                exportCommand.Append(" " + filePath + " " + GetUserOptionsString() + " " + GetUnmodifiableOptionsString() + " _Enter");
                exportCommand.Append(" _Enter");
            }
            else if (GetExportFormat() == ExportFormat.Stp || GetExportFormat() == ExportFormat.StpStep)
            {
                exportCommand.Append(" " + filePath + " " + GetUserOptionsString() + " " + GetUnmodifiableOptionsString() + " _Enter");
            }
            else if (GetExportFormat() == ExportFormat.Vrml)
            {
                exportCommand.Append(" " + filePath + " " + GetUserOptionsString() + " " + GetUnmodifiableOptionsString() + " _Enter");
            }
            else if (GetExportFormat() == ExportFormat.Fbx)
            {
                // Fbx is the only format that writes the fixed options before the user options.
                exportCommand.Append(" " + filePath + " " + GetUnmodifiableOptionsString() + " " + GetUserOptionsString() + " _Enter");
                exportCommand.Append(" _Enter");
            }
            else if (format == ExportFormat.Sketchup)
            {
                exportCommand.Append(" " + filePath + " " + GetUserOptionsString() + " " + GetUnmodifiableOptionsString() + " _Enter");
            }
            else
            {
                // Any format without a branch returns null instead of a command string.
                return null;
            }

            return exportCommand.ToString();
        }

        private string BoolToString(bool b)
        {
            // Command-line option values are written with a leading underscore, as _Yes or _No.
            return (b ? "_Yes" : "_No");
        }

        /// <summary>
        /// Returns the options that the user has chosen
        /// </summary>
        /// <returns></returns>
        public string GetUserOptionsString()
        {
            string str = string.Empty;

            string nonOptsFileTypeStr = string.Empty;
            // Walks Properties in order and writes each as _Key=Value, separated by single spaces.
            // Only booleans get an underscore before the value; other values come from
            // ValueToString unchanged apart from the ThreeD replacement.
            foreach (var ppty in this.Properties)
            {
                string strProp = ppty.ValueToString(null);
                if (ppty.ValueType == PropertyType.Boolean)
                {
                    strProp = BoolToString((bool)ppty.Value);
                }
                else if (strProp.Contains("ThreeD"))
                {
                    // Every ThreeD inside the value becomes 3d; booleans are never affected
                    // because they were already converted above.
                    strProp = strProp.Replace("ThreeD", "3d");
                }

                // Any key containing ExportFileAs is held back and appended after all other
                // options; if several such keys exist, only the last one is kept. For example,
                // ExportFileAs=Binary followed by YUp=true gives _YUp=_Yes _ExportFileAs=Binary.
                if (ppty.Key.Contains("ExportFileAs"))
                {
                    nonOptsFileTypeStr = "_" + ppty.Key + "=" + strProp;
                    continue;
                }

                if (str != string.Empty) str += " ";
                str += ("_" + ppty.Key + "=" + strProp);
            }

            // With no other options, the held-back entry is the whole string; with no properties
            // at all, the result is empty.
            if (nonOptsFileTypeStr != string.Empty)
            {
                if (str != string.Empty) str += " ";
                str += nonOptsFileTypeStr;
            }

            return str;
        }

        /// <summary>
        /// Returns the options that cannot be changed by the user
        /// </summary>
        /// <returns></returns>
        public string GetUnmodifiableOptionsString()
        {
            string str = string.Empty;
            // The version is fixed at 7, so only the Rhino 7 names and entries appear in the
            // output; Obj, for example, yields NgonMode=Preserve and never CreateNGons.
            var opts = GetUnmodifiableOptionsForFileFormat(7);

            foreach (var x in opts.Properties)
            {
                if (str != string.Empty) str += " ";
                // Values are written exactly as stored, without the underscore that BoolToString
                // adds; Stl gives _ExportUnfinishedObjects=Yes _UseSimpleDialog=No.
                str += string.Format("_{0}={1}", x.Key, x.Value);
            }

            return str;
        }

        /// <summary>
        /// Returns the options for the current format as string that can be processed in a Rhino command
        /// </summary>
        /// <returns></returns>
        public string GetOptionsString()
        {
            string userOptsStr = GetUserOptionsString();
            // The space is added only when user options exist, so an empty user part leaves no
            // leading space; an empty fixed part still leaves a trailing one.
            if(userOptsStr.Length > 0) userOptsStr += " ";

            return userOptsStr + GetUnmodifiableOptionsString();
        }
    }
}
