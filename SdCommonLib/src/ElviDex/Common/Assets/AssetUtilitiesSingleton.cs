using System.Collections.Generic;
using System.IO;

namespace ElviDex.Common.Assets
{
    public interface IAssetUtilities
    {
        string ContentTypeFromFileName(string fileName, string fallback = null);
    }

    public class AssetUtilitiesSingleton : IAssetUtilities
    {
        /// <summary>The formats the exporters write (SdGhPublicLib's ExportFormat).</summary>
        static readonly Dictionary<string, string> ContentTypes = new Dictionary<string, string>
        {
            { "3dm", "model/vnd.3dm" }, { "dwf", "model/vnd.dwf" }, { "dwg", "application/acad" }, { "dxf", "application/dxf" },
            { "fbx", "application/octet-stream" }, { "obj", "model/obj" }, { "skp", "application/vnd.sketchup.skp" },
            { "stl", "model/stl" }, { "stp", "model/step" }, { "step", "model/step" }, { "wrl", "model/vrml" },
            { "txt", "text/plain" }, { "csv", "text/csv" }, { "png", "image/png" }, { "jpg", "image/jpeg" },
            { "bmp", "image/bmp" }, { "gif", "image/gif" }, { "tif", "image/tiff" }, { "pdf", "application/pdf" },
        };

        /// <summary>
        /// Takes a bare extension or a file name; answers fallback for an unknown format, and
        /// application/octet-stream without one: never null, as the asset factory refuses null.
        /// </summary>
        public string ContentTypeFromFileName(string fileName, string fallback = null)
        {
            fallback = fallback ?? "application/octet-stream";
            if (string.IsNullOrEmpty(fileName))
                return fallback;
            var extension = Path.GetExtension(fileName);
            var key = (string.IsNullOrEmpty(extension) ? fileName : extension.Substring(1)).ToLowerInvariant();
            return ContentTypes.TryGetValue(key, out var contentType) ? contentType : fallback;
        }
    }
}
