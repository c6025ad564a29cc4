/*
 * Maps string keys to an upload description made of a format string and a long size. It is
 * serialized as one JSON object keyed by those strings.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ElviDex.SDK.GeometryBackend.DTO.Request
{
    public class RequestFileUploadDto : Dictionary<string, RequestFileUploadPart>
    {

    }

    public class RequestFileUploadPart
    {
        [JsonProperty("format")]
        public string Format { get; set; }

        [JsonProperty("size")]
        public long Size { get; set; }
    }
}
