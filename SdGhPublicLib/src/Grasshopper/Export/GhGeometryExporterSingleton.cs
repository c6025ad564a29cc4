/*
 * Exports the geometry of a bake-capable Grasshopper object as a file asset. The object is baked
 * into the Rhino document, and the new objects are exported to a temporary file named after the
 * instance id. That file is copied into memory, then the temporary file and the baked objects are
 * removed. Null means the export failed or was refused, while an empty list means the export found
 * no objects.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Grasshopper.Kernel;
using Rhino;
using Rhino.DocObjects;
using ElviDex.Common.Assets;
using ElviDex.Public.Assets;
using ElviDex.Public.Export;
using ElviDex.Public.Rhino.Export;

namespace ElviDex.Public.Grasshopper.Export
{
    public class GhGeometryExporterSingleton : IGhGeometryExporter
    {
        /// <inheritdoc />
        public IEnumerable<IAsset> BakeAndExportGeometry( IGH_DocumentObject docObj, string fileType, RhinoDoc doc,
            ObjectAttributes att, IRhObjectExporterOptions options = null )
        {
            // Null is returned when the object cannot bake or the file type is unsupported, before
            // anything is added to the document.
            if( !( docObj is IGH_BakeAwareObject bObj ) )
                return null;

            if( !bObj.IsBakeCapable )
                return null;

            if( !RhObjectExporter.IsSupported( fileType ) )
                return null;

            var newGeometry = new List<Guid>();
            // Without attributes, the object bakes with its default attributes. The baked object
            // ids are collected in newGeometry.
            if( att == null )
                bObj.BakeGeometry( doc, newGeometry );
            else
                bObj.BakeGeometry( doc, att, newGeometry );

            var tempDir = Path.GetTempPath();
            // The path depends only on the instance id and extension, so repeated exports of the
            // same object reuse the same file.
            var tempFile = Path.Combine( tempDir, docObj.InstanceGuid + "." + fileType );

            MemoryStream stream = null;
            try
            {
                var exportResult = options == null 
                    ? RhObjectExporter.ExportObjects( doc, newGeometry, tempFile ) 
                    : RhObjectExporter.ExportObjects( doc, newGeometry, tempFile, options );

                // Baked objects are removed right after export and the list is cleared, so the
                // finally block does not delete them again. If export throws first, the finally
                // block removes them.
                doc.Objects.Delete( newGeometry, true );
                newGeometry.Clear();

                // Any status other than these three leaves stream null, which leads to the null
                // return further down.
                switch( exportResult )
                {
                    case ExportStatus.EXPORT_SUCCESS_NOOBJECTS:
                        return new List<IAsset>();
                    case ExportStatus.EXPORT_ERROR:
                        return null;
                    case ExportStatus.EXPORT_SUCCESS:
                        stream = new MemoryStream();
                        using( var fileStream = new FileStream( tempFile, FileMode.Open ) )
                        {
                            // write stream and reset
                            fileStream.CopyTo( stream );
                            // The copy leaves the position at the end, so the stream is rewound
                            // for the asset to read from the start.
                            stream.Seek( 0, SeekOrigin.Begin );
                        }

                        break;
                }
            }
            catch
            {
                // Swallow it
            }
            finally
            {
                // This cleanup also runs on the early returns inside the switch, so the temporary
                // file is removed on every path.
                if( File.Exists( tempFile ) )
                {
                    try
                    {
                        File.Delete( tempFile );
                    }
                    catch
                    {
                        // Swallow it
                    }
                }

                if( newGeometry.Count > 0 )
                    doc.Objects.Delete( newGeometry, true );
            }

            // A null stream covers export errors, swallowed exceptions and unhandled statuses
            // alike.
            if( stream == null )
                return null;

            // The content type is derived from the file type, which is also passed as the asset's
            // file name.
            var asset = AssetTypedFactory.CreateAsset( stream, AssetUtilities.ContentTypeFromFileName( fileType ),
                fileType );
            AssetTypedFactory.Release( asset );
            return new List<IAsset>() { asset };
        }

        /// <inheritdoc />
        public bool IsSupported( ExportFormat format )
        {
            return RhObjectExporter.IsSupported( format );
        }

        public bool IsSupported( string format )
        {
            return RhObjectExporter.IsSupported( format );
        }

        public IExportUtilities ExportUtilities { get; set; }

        public IRhObjectExporter RhObjectExporter { private get; set; }
        public IAssetTypedFactory AssetTypedFactory { private get; set; }
        public IAssetUtilities AssetUtilities { private get; set; }
    }
}
