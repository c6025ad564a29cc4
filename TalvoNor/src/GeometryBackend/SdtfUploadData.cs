/*
 * Mutable pair of a stream and a namespace. The parameterless constructor leaves both null so they
 * can be set later through the setters.
 */
using System.IO;

namespace ElviDex.SDK.GeometryBackend
{
    /// <summary>
    /// See <see cref="ISdtfUploadData"/>.
    /// </summary>
    public class SdtfUploadData : ISdtfUploadData
    {
        public SdtfUploadData()
            : this( null, null )
        {
        }
        
        public SdtfUploadData( Stream stream, string nameSpace )
        {
            Stream = stream;
            Namespace = nameSpace;
        }
        
        public Stream Stream { get; set; }
        
        public string Namespace { get; set; }
    }
}
