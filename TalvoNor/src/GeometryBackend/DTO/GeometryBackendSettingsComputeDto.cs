/*
 * Maps a compute settings JSON object to properties, and each snake_case field is bound through
 * its JsonProperty name.
 */
using Newtonsoft.Json;

namespace ElviDex.SDK.GeometryBackend.DTO
{
    public class GeometryBackendSettingsComputeDto
    {
        [JsonProperty("deny_scripts")]
        public bool DenyScripts { get; set; }

        /// <summary>
        /// Nullable, so an absent or null ftype leaves this null instead of falling back to the
        /// enum's default value.
        /// </summary>
        [JsonProperty("ftype")]
        public ModelFileTypeEnum? FileType { get; set; }

        [JsonProperty("initial_warmup")]
        public bool InitialWarmup { get; set; }

        /// <summary>
        /// The limits are nullable ints, so a missing field stays null and can be told apart from
        /// an explicit 0. The bool flags, by contrast, read a missing field as false.
        /// </summary>
        [JsonProperty("max_comp_time")]
        public int? MaxCompTime { get; set; }

        [JsonProperty("max_export_size")]
        public int? MaxExportSize { get; set; }

        [JsonProperty("max_idle_minutes")]
        public int? MaxIdleMinutes { get; set; }

        [JsonProperty("max_model_size")]
        public int? MaxModelSize { get; set; }

        [JsonProperty("max_output_size")]
        public int? MaxOutputSize { get; set; }

        [JsonProperty("max_texture_size")]
        public int? MaxTextureSize { get; set; }

        [JsonProperty("max_wait_time")]
        public int? MaxWaitTime { get; set; }

        [JsonProperty("num_loaded_max")]
        public int? NumLoadedMax { get; set; }

        [JsonProperty("num_loaded_min")]
        public int? NumLoadedMin { get; set; }

        /// <summary>
        /// The casing differs from NumPreloadedMin in the model request type. Only the JsonProperty
        /// name decides the wire format.
        /// </summary>
        [JsonProperty("num_preloaded_min")]
        public int? NumPreLoadedMin { get; set; }

        [JsonProperty("session_rate_limit")]
        public int? SessionRateLimit { get; set; }

        [JsonProperty("trust")]
        public ModelTrustEnum? Trust { get; set; }
    }
}
