/*
 * Export options pair a property list with one ExportFormat. ExportOptionsBase stores that format;
 * its base SetExportFormat empties the permitted inputs, and it finds the file extension in the
 * static FileEndings table of ExportUtilities. ExportUtilities maps endings back to formats
 * through the same table and sorts formats into groups by ranges of the enum's order. ExportBase
 * leaves format support to subclasses. Its string overload goes through the ExportUtilities
 * property, which must be set before that overload is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElviDex.Public.Misc;

namespace ElviDex.Public.Export
{
    public interface IExportOptions : IPropertyList
    {
        bool SetExportFormat(ExportFormat format);
        ExportFormat GetExportFormat();
        string GetFileExtension();
    }

    public interface IExportUtilities
    {
        ExportFormat GuessFormatFromFileEnding(string fileEnding);
        bool IsTextFileFormat(ExportFormat format);
        bool IsImageFileFormat(ExportFormat format);
        bool IsDocumentFileFormat(ExportFormat format);
        bool IsGeometryFileFormat(ExportFormat format);
    }

    /// <summary>
    /// Export options: the format and the properties the user set for it.
    /// </summary>
    public class ExportOptionsBase : PropertyList, IExportOptions
    {
        /// <summary>
        /// Starts as Unknown, which has no entry in FileEndings, so GetFileExtension returns null
        /// until a format is set.
        /// </summary>
        private ExportFormat Format = ExportFormat.Unknown;

        /// <summary>
        /// Inputs the format takes, by key, with the type of their value.
        /// </summary>
        protected Dictionary<string, Type> PermittedInputs = new Dictionary<string, Type>();

        public ExportOptionsBase() : base() { }

        /// <summary>
        /// Copies the format and the properties of the given options.
        /// </summary>
        public ExportOptionsBase(IExportOptions options) : base(options)
        {
            // SetExportFormat is virtual, so an override runs here before any derived constructor
            // body has run.
            SetExportFormat(options.GetExportFormat());
        }

        public virtual bool SetExportFormat(ExportFormat format)
        {
            Format = format;
            // Every format change empties the table, so inputs of an earlier format do not carry
            // over; the base never refuses a format.
            PermittedInputs.Clear();
            return true;
        }

        public ExportFormat GetExportFormat()
        {
            return Format;
        }

        public string GetFileExtension()
        {
            // Formats missing from the table give null; for example StpStep gives "step" and Stp
            // gives "stp".
            return ExportUtilities.FileEndings.TryGetValue(Format, out var ending) ? ending : null;
        }
    }

    /// <summary>
    /// Base of the exporters: which formats they write.
    /// </summary>
    public abstract class ExportBase
    {
        public IExportUtilities ExportUtilities { get; set; }

        public abstract bool IsSupported(ExportFormat format);

        public bool IsSupported(string fileType)
        {
            // A null ExportUtilities property throws here; "model.DWG" is guessed as Dwg and then
            // checked by the abstract overload.
            return IsSupported(ExportUtilities.GuessFormatFromFileEnding(fileType));
        }
    }

    public class ExportUtilities : IExportUtilities
    {
        internal static readonly Dictionary<ExportFormat, string> FileEndings = new Dictionary<ExportFormat, string>
        {
            { ExportFormat.NativeRhino, "3dm" }, { ExportFormat.Dwf, "dwf" }, { ExportFormat.Dwg, "dwg" },
            { ExportFormat.Dxf, "dxf" }, { ExportFormat.Fbx, "fbx" }, { ExportFormat.Obj, "obj" },
            { ExportFormat.Sketchup, "skp" }, { ExportFormat.Stl, "stl" }, { ExportFormat.Stp, "stp" },
            { ExportFormat.StpStep, "step" }, { ExportFormat.Vrml, "wrl" }, { ExportFormat.Txt, "txt" },
            { ExportFormat.Csv, "csv" }, { ExportFormat.Png, "png" }, { ExportFormat.Jpg, "jpg" },
            { ExportFormat.Bmp, "bmp" }, { ExportFormat.Gif, "gif" }, { ExportFormat.Tif, "tif" },
            { ExportFormat.Pdf, "pdf" },
        };

        /// <summary>
        /// Takes an extension or a file name, with or without the dot, in any case.
        /// </summary>
        public ExportFormat GuessFormatFromFileEnding(string fileEnding)
        {
            if (string.IsNullOrEmpty(fileEnding))
                return ExportFormat.Unknown;
            // Without a dot LastIndexOf gives -1, so the whole string is kept: "C:/a/model.STL"
            // gives "stl", "Obj" gives "obj", and "model." gives "", which matches nothing.
            var ending = fileEnding.Substring(fileEnding.LastIndexOf('.') + 1).ToLowerInvariant();
            // With no match FirstOrDefault returns a default pair, whose Key is 0, that is
            // Unknown.
            return FileEndings.FirstOrDefault(p => p.Value == ending).Key;
        }

        public bool IsTextFileFormat(ExportFormat format)
        {
            return format == ExportFormat.Txt || format == ExportFormat.Csv;
        }

        public bool IsImageFileFormat(ExportFormat format)
        {
            // Depends on the enum order: Png through Tif takes in Png, Jpg, Bmp, Gif and Tif.
            return format >= ExportFormat.Png && format <= ExportFormat.Tif;
        }

        public bool IsDocumentFileFormat(ExportFormat format)
        {
            return format == ExportFormat.Pdf;
        }

        public bool IsGeometryFileFormat(ExportFormat format)
        {
            // Dwf through Vrml takes in all eleven geometry formats, NativeRhino included;
            // reordering the enum changes both range tests.
            return format >= ExportFormat.Dwf && format <= ExportFormat.Vrml;
        }
    }
}
