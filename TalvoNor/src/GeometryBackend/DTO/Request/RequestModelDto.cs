/*
 * Holds the fields of a model request body. Every property except Pub can be null, so an unset
 * value stays null and is dropped if the serializer ignores nulls. Snake_case fields are bound by
 * JsonProperty, and the rest serialize under their C# names.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace ElviDex.SDK.GeometryBackend.DTO.Request
{
    public class RequestModelDto
    {
        /// <summary>
        /// No JsonProperty, so the name Accessdomains is used as written.
        /// </summary>
        public List<string> Accessdomains { get; set; }

        [JsonProperty("auth_groups")]
        public List<string> AuthGroups { get; set; }

        public bool? Backendaccess { get; set; }

        public string Filename { get; set; }
        
        /// <summary>
        /// Written under its C# name. Nullable so the file type can be left unset.
        /// </summary>
        public ModelFileTypeEnum? Ftype { get; set; }

        [JsonProperty("initial_warmup")]
        public bool? InitialWarmup { get; set; }

        public Guid? Id2 { get; set; }

        /// <summary>
        /// The limits here are long, while the settings DTO reads the same fields as int. A value
        /// such as 3000000000 fits this type but would overflow that one.
        /// </summary>
        [JsonProperty("max_comp_time")]
        public long? MaxCompTime { get; set; }

        [JsonProperty("max_export_size")]
        public long? MaxExportSize { get; set; }

        [JsonProperty("max_idle_minutes")]
        public long? MaxIdleMinutes { get; set; }

        [JsonProperty("max_model_size")]
        public long? MaxModelSize { get; set; }

        [JsonProperty("max_output_size")]
        public long? MaxOutputSize { get; set; }

        [JsonProperty("max_texture_size")]
        public long? MaxTextureSize { get; set; }

        [JsonProperty("max_wait_time")]
        public long? MaxWaitTime { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("num_loaded_max")]
        public long? NumLoadedMax { get; set; }

        [JsonProperty("num_loaded_min")]
        public long? NumLoadedMin { get; set; }

        [JsonProperty("num_preloaded_min")]
        public long? NumPreloadedMin { get; set; }

        [JsonProperty("prev_id")]
        public Guid? PrevId { get; set; }

        /// <summary>
        /// The only non-nullable flag. It has no unset state and defaults to false.
        /// </summary>
        public bool Pub { get; set; }

        [JsonProperty("require_iframe")]
        public bool? RequireIframe { get; set; }

        [JsonProperty("require_token")]
        public bool? RequireToken { get; set; }

        [JsonProperty("session_rate_limit")]
        public long? SessionRateLimit { get; set; }

        public ModelTrustEnum? Trust { get; set; }

        [JsonProperty("use_cdn")]
        public bool? UseCdn { get; set; }

        [JsonProperty("webhook_url")]
        public string WebhookUrl { get; set; }

        [JsonProperty("webhook_token")]
        public bool? WebhookToken { get; set; }
    }
}
