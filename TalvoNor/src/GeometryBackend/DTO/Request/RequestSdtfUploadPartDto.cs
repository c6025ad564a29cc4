/*
 * Describes one sdtf upload part by encoding, length, content type and namespace. It also defines
 * a converter for the content type enum that accepts names only and maps any value it cannot read
 * to Unknown.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ElviDex.SDK.GeometryBackend.DTO.Request
{
    public class RequestSdtfUploadPartDto
    {
        [JsonProperty("content_encoding")]
        public string ContentEncoding { get; set; }

        [JsonProperty("content_length")]
        public long ContentLength { get; set; }

        [JsonProperty("content_type")]
        public RequestSdtfUploadPartTypeEnum ContentType { get; set; }

        [JsonProperty("namespace")]
        public string Namespace { get; set; }
    }

    public class RequestSdtfUploadPartTypeEnumConverter : StringEnumConverter
    {
        public RequestSdtfUploadPartTypeEnumConverter()
        {
            // Rejects numeric JSON values, so a bare number such as 2 throws in the base reader
            // and ends up as Unknown.
            this.AllowIntegerValues = false;
        }

        public override object ReadJson(JsonReader reader, System.Type objectType, object existingValue, JsonSerializer serializer)
        {
            try
            {
                return base.ReadJson(reader, objectType, existingValue, serializer);
            }
            catch
            {
                // Any exception from the base reader, such as an unrecognized name, is caught and
                // mapped to Unknown, so the rest of the object still deserializes.
                return RequestSdtfUploadPartTypeEnum.Unknown;
            }
        }
    }
}
