/*
 * Describes a ticket request: access domains, author and public flags, an Until string, a use_id2
 * flag and a ticket type. It also defines a converter that reads the ticket type from names only.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;

namespace ElviDex.SDK.GeometryBackend.DTO.Request
{
    public class RequestTicketDto
    {
        public List<string> Accessdomains { get; set; }

        public bool Author { get; set; }

        public bool Pub { get; set; }

        public string Until { get; set; }

        [JsonProperty("use_id2")]
        public bool UseId2 { get; set; }

        public RequestTicketTypeEnum Type { get; set; }
    }
    
    public class RequestTicketTypeEnumConverter : StringEnumConverter
    {
        public RequestTicketTypeEnumConverter()
        {
            // Numbers are refused, so a numeric type value goes through the catch below.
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
                // A numeric or unrecognized type value yields Unknown instead of failing
                // deserialization.
                return RequestTicketTypeEnum.Unknown;
            }
        }
    }
}
