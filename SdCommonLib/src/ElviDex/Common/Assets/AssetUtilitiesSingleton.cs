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
        static readonly Dictionary<string, string> ContentTypes = new Dictionary<string, string>
        {
            { "txt", "text/plain" }, { "csv", "text/csv" }, { "json", "application/json" }, { "xml", "application/xml" },
            { "png", "image/png" }, { "jpg", "image/jpeg" }, { "jpeg", "image/jpeg" }, { "gif", "image/gif" },
            { "bmp", "image/bmp" }, { "tif", "image/tiff" }, { "tiff", "image/tiff" }, { "svg", "image/svg+xml" },
            { "pdf", "application/pdf" }, { "3dm", "model/vnd.3dm" }, { "dwg", "application/acad" },
            { "dxf", "application/dxf" }, { "obj", "model/obj" }, { "stl", "model/stl" }, { "3ds", "application/x-3ds" },
            { "fbx", "application/octet-stream" }, { "skp", "application/vnd.sketchup.skp" }, { "gltf", "model/gltf+json" },
            { "sdtf", "model/vnd.sdtf" },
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
