/*
 * Builds an export request body from three pieces: the parameter values, a single export id
 * wrapped in an exports object, and an optional wait limit.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ElviDex.SDK.GeometryBackend.DTO.Request
{
    public class RequestExportDto
    {
        public RequestExportDto(
            IDictionary<string, string> parameters,
            string exportId,
            int? maxWaitTime = null)
        {
            this.Parameters = parameters;
            // The id is nested, so it serializes as an exports object holding id rather than as a
            // bare string.
            this.Exports = new RequestExportExportsDto(exportId);
            this.MaxWaitTime = maxWaitTime;
        }

        [JsonProperty("parameters")]
        public IDictionary<string, string> Parameters { get; set; }

        [JsonProperty("exports")]
        public RequestExportExportsDto Exports { get; set; }

        /// <summary>
        /// Stays null when the caller passes no limit. It is then written as JSON null unless the
        /// serializer ignores nulls.
        /// </summary>
        [JsonProperty("max_wait_time")]
        public int? MaxWaitTime { get; set; }
    }

    public class RequestExportExportsDto
    {
        public RequestExportExportsDto(string id)
        {
            this.Id = id;
        }

        [JsonProperty("id")]
        public string Id { get; set; }
    }
}
