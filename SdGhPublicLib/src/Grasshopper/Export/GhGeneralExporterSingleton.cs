/*
 * Exports the volatile data of a Grasshopper parameter as at most one asset, chosen by format
 * family. Text formats write every item castable to a string, one per line. Image formats take the
 * first bitmap goo, and document formats take the first PDF goo. One overload derives the format
 * from the file ending and uses fixed defaults. The other reads line ending, encoding and image
 * quality from export options. Both return an empty list when no family matches or no usable item
 * exists. IsSupported accepts the same three families.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using ElviDex.Common.Assets;
using ElviDex.Public.Assets;
using ElviDex.Public.Export;
using ElviDex.Public.Grasshopper.Parameters;

namespace ElviDex.Public.Grasshopper.Export
{
    public class GhGeneralExporterSingleton : ExportBase, IGhGeneralExporter
    {
        public IEnumerable<IAsset> ExportData( IGH_Param param, string fileType )
        {
            // fileType serves three purposes: it picks the format, gives the content type, and is
            // passed to the factory as the file name.
            var format = ExportUtilities.GuessFormatFromFileEnding( fileType );
            var contentType = AssetUtilities.ContentTypeFromFileName( fileType );

            // An empty list, not null, signals that nothing was exported.
            IEnumerable<IAsset> assets = new List<IAsset>();

            if( ExportUtilities.IsTextFileFormat( format ) )
            {
                var data = new List<string>();
                // AllData(true) skips null items, so only non-null items from every branch are
                // considered, in tree order.
                foreach( var _data in param.VolatileData.AllData( true ) )
                {
                    var goo = new GH_String();
                    // Items that cannot be cast to a string are dropped without any report.
                    if( goo.CastFrom( _data ) )
                        data.Add( goo.Value );
                }

                if( data.Count <= 0 )
                    return assets;

                var stream = new MemoryStream();
                // Without an explicit encoding, StreamWriter writes UTF-8 without a byte order
                // mark. The Flush below is needed because the writer buffers text before it
                // reaches the MemoryStream.
                var writer = new StreamWriter( stream );
                var len = data.Count;
                var i = 0;
                while( i < len )
                {
                    var s = data[i];
                    // The platform newline is appended only when missing. On Windows, "a" becomes
                    // "a\r\n" and "b\r\n" stays as is, so no empty lines appear between items.
                    if( !s.EndsWith( Environment.NewLine ) )
                        s += Environment.NewLine;
                    writer.Write( s );
                    i++;
                }

                writer.Flush();

                var asset = AssetTypedFactory.CreateAsset( stream, contentType, fileType );
                AssetTypedFactory.Release( asset );
                assets = new List<IAsset>() { asset };
            }
            else if( ExportUtilities.IsImageFileFormat( format ) )
            {
                // If no item is a bitmap goo, the last as-cast leaves goo null and the method
                // returns the empty list.
                GrasshopperBitmapGoo goo = new GrasshopperBitmapGoo();
                foreach( var _data in param.VolatileData.AllData( true ) )
                {
                    goo = _data as GrasshopperBitmapGoo;
                    if( goo != null )
                        break;
                }

                if( goo == null || goo.Image == null )
                    return assets;

                var image = goo.Image;

                // An image with zero width or height yields no asset.
                if( image.Width == 0 || image.Height == 0 )
                    return assets;

                // This overload always uses quality 100; the options overload lets the caller
                // choose.
                var asset = AssetTypedFactory.CreateAssetBitmap( image, contentType, fileType, 100 );
                AssetTypedFactory.Release( asset );
                assets = new List<IAsset>() { asset };
            }
            else if( ExportUtilities.IsDocumentFileFormat( format ) )
            {
                // The same first-match search as for bitmaps, here for PDF documents, which must
                // also report IsValid.
                GrasshopperPdfDocumentGoo goo = new GrasshopperPdfDocumentGoo();
                foreach( var _data in param.VolatileData.AllData( true ) )
                {
                    goo = _data as GrasshopperPdfDocumentGoo;
                    if( goo != null )
                        break;
                }

                if( goo == null || !goo.IsValid )
                    return assets;

                var stream = goo.GetStream();
                var asset = AssetTypedFactory.CreateAsset( stream, contentType, fileType );
                AssetTypedFactory.Release( asset );
                assets = new List<IAsset>() { asset };
            }

            return assets;
        }

        public IEnumerable<IAsset> ExportData( IGH_Param param, IExportOptions options )
        {
            var fileType = options.GetFileExtension();
            var contentType = AssetUtilities.ContentTypeFromFileName( fileType );
            var format = options.GetExportFormat();

            IEnumerable<IAsset> assets = new List<IAsset>();

            if( ExportUtilities.IsTextFileFormat( format ) )
            {
                // EndOfLine defaults to "CRLF". "CR" maps to \r and "LF" to \n. Any other value,
                // including "CRLF" itself, falls back to Environment.NewLine, which is "\n" on
                // non-Windows platforms.
                var endOfLine = options.HasProperty( "EndOfLine" ) ? options.GetPropertyValueAsString( "EndOfLine" ) : "CRLF";
                var newLine = endOfLine == "CR" ? "\r" : endOfLine == "LF" ? "\n" : Environment.NewLine;

                var encoding = Encoding.UTF8;
                // Only the exact value "ASCII" switches encoding. With Encoding.UTF8, StreamWriter
                // writes a byte order mark first. With ASCII, characters outside ASCII are written
                // as '?'.
                if( options.HasProperty( "Encoding" ) && options.GetPropertyValueAsString( "Encoding" ) == "ASCII" )
                    encoding = Encoding.ASCII;

                var data = new List<string>();
                foreach( var _data in param.VolatileData.AllData( true ) )
                {
                    var goo = new GH_String();
                    if( goo.CastFrom( _data ) )
                    {
                        var sData = goo.Value;
                        // Only platform newlines inside an item are replaced. The newline appended
                        // after each item below follows the same line-ending choice.
                        if( endOfLine == "CR" )
                            sData = goo.Value.Replace( Environment.NewLine, "\r" );
                        else if( endOfLine == "LF" )
                            sData = goo.Value.Replace( Environment.NewLine, "\n" );

                        data.Add( sData );
                    }
                }

                if( data.Count <= 0 )
                    return assets;

                var stream = new MemoryStream();
                var writer = new StreamWriter( stream, encoding );
                var len = data.Count;
                var i = 0;
                while( i < len )
                {
                    var s = data[i];
                    // The chosen ending is appended only when the item does not already end with
                    // it, so a converted item ending in "\n" under "LF" is not doubled.
                    if( !s.EndsWith( newLine ) )
                        s += newLine;
                    writer.Write( s );
                    i++;
                }

                writer.Flush();

                var asset = AssetTypedFactory.CreateAsset( stream, contentType, fileType );
                AssetTypedFactory.Release( asset );
                assets = new List<IAsset>() { asset };
            }
            else if( ExportUtilities.IsImageFileFormat( format ) )
            {
                // Get quality settings
                var qualityLevel = 100;
                // QualityLevel is used only when it parses as an integer from 1 to 100. For
                // example, "80" gives 80, while "0", "150" or "high" keep 100.
                if( options.HasProperty( "QualityLevel" ) && int.TryParse( options.GetPropertyValueAsString( "QualityLevel" ), out int quality ) && quality > 0 && quality <= 100 )
                    qualityLevel = quality;

                GrasshopperBitmapGoo goo = new GrasshopperBitmapGoo();
                foreach( var _data in param.VolatileData.AllData( true ) )
                {
                    goo = _data as GrasshopperBitmapGoo;
                    if( goo != null )
                        break;
                }

                if( goo == null || goo.Image == null )
                    return assets;

                var image = goo.Image;

                if( image.Width == 0 || image.Height == 0 )
                    return assets;

                var asset = AssetTypedFactory.CreateAssetBitmap( image, contentType, fileType, qualityLevel );
                AssetTypedFactory.Release( asset );
                assets = new List<IAsset>() { asset };
            }
            else if( ExportUtilities.IsDocumentFileFormat( format ) )
            {
                GrasshopperPdfDocumentGoo goo = new GrasshopperPdfDocumentGoo();
                foreach( var _data in param.VolatileData.AllData( true ) )
                {
                    goo = _data as GrasshopperPdfDocumentGoo;
                    if( goo != null )
                        break;
                }

                if( goo == null || !goo.IsValid )
                    return assets;

                var stream = goo.GetStream();
                var asset = AssetTypedFactory.CreateAsset( stream, contentType, fileType );
                AssetTypedFactory.Release( asset );
                assets = new List<IAsset>() { asset };
            }

            return assets;
        }

        public override bool IsSupported( ExportFormat format )
        {
            // A format is supported if it belongs to any of the three families the ExportData
            // overloads handle.
            bool bIsSupported = false;

            bIsSupported = ExportUtilities.IsImageFileFormat( format ) ? true : bIsSupported;
            bIsSupported = ExportUtilities.IsTextFileFormat( format ) ? true : bIsSupported;
            bIsSupported = ExportUtilities.IsDocumentFileFormat( format ) ? true : bIsSupported;

            return bIsSupported;
        }

        public IAssetTypedFactory AssetTypedFactory { private get; set; }
        public IAssetUtilities AssetUtilities { private get; set; }
    }
}
