/*
 * Holds per-model analytics query entries. Each entry names a model by Guid and gives either a
 * timestamp or a from/to range as strings.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace ElviDex.SDK.GeometryBackend.DTO.Request
{
    public class RequestAnalyticsModelDto
    {
        /// <summary>
        /// Starts empty, so entries can be added without a null check.
        /// </summary>
        public List<RequestAnalyticsModelPartDto> Parameters { get; set; } = new List<RequestAnalyticsModelPartDto>();
    }

    public class RequestAnalyticsModelPartDto
    {
        [JsonProperty("modelid")]
        public Guid ModelId { get; set; }

        /// <summary>
        /// Has no JsonProperty, so it serializes under its C# name.
        /// </summary>
        public string Timestamp { get; set; }

        [JsonProperty("timestamp_from")]
        public string TimestampFrom { get; set; }

        [JsonProperty("timestamp_to")]
        public string TimestampTo { get; set; }
    }
}
