namespace ElviDex.Public.Export
{
    /// <summary>
    /// File formats known to the exporters. Unknown is the result of a failed guess.
    /// </summary>
    public enum ExportFormat
    {
        Unknown = 0,
        // geometry formats
        Dwf,
        Dwg,
        Dxf,
        Fbx,
        NativeRhino,
        Obj,
        Sketchup,
        Stl,
        Stp,
        StpStep,
        Vrml,
        // text formats
        Txt,
        Csv,
        // image formats
        Png,
        Jpg,
        Bmp,
        Gif,
        Tif,
        // document formats
        Pdf
    }

    /// <summary>
    /// Result of an export.
    /// </summary>
    public enum ExportStatus
    {
        EXPORT_ERROR,
        EXPORT_SUCCESS,
        EXPORT_SUCCESS_NOOBJECTS
    }

    // The option values below are written into Rhino's export commands by their names; "ThreeD"
    // stands for "3d".

    public enum DwgDxfSurfacesAs { Meshes, Solids }

    public enum DwgDxfMeshesAs { Meshes, PolyfaceMeshes }

    public enum DwgDxfProject { No, ToCPlane }

    public enum DwgDxfColorMethod { ByLayer, ByObject }

    public enum DwgDxfArcNormals { Automatic, Flip }

    public enum DwgDxfLinesAs { Lines, Polylines }

    public enum DwgDxfArcsAs { Arcs, Polylines, Splines }

    public enum DwgDxfPolylinesAs { Polylines, ThreeDPolylines, Splines }

    public enum DwgDxfPolycurvesAs { Polylines, ThreeDPolylines, Splines }

    public enum ObjEndOfLine { CRLF, LF, CR }

    public enum ObjExportRhinoObjectNames { DoNotExportObjectNames, ExportAsGroups, ExportAsObjects }

    public enum StlExportFileAs { Binary, Ascii }

    public enum StpSchema { AP203ConfigurationControlled, AP214AutomotiveDesign }

    public enum FbxExportFileAs { Binary, Ascii }

    public enum SketchupSaveAsType { SketchUp2017, SketchUp2020 }
}
