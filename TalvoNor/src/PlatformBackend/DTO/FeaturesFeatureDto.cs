/*
 * Maps the flags of a feature object onto nullable booleans, one per snake_case JSON key. Because
 * each flag is bool?, a reader sees three states: true, false, or null when the key was absent or
 * null. Callers must decide deliberately whether null counts as false.
 */
using Newtonsoft.Json;

namespace ElviDex.SDK.PlatformBackend.DTO
{
    public class FeaturesFeatureDto
    {
        /// <summary>
        /// The JsonProperty string is the wire key, not the C# name; for instance, BackendApi binds
        /// to backend_api and BackOffice to backoffice. A property can therefore be renamed freely,
        /// but changing the string breaks the mapping.
        /// </summary>
        [JsonProperty("backend_api")]
        public bool? BackendApi { get; set; }

        [JsonProperty("backoffice")]
        public bool? BackOffice { get; set; }

        [JsonProperty("desktop_clients")]
        public bool? DesktopClients { get; set; }

        [JsonProperty("direct_embedding")]
        public bool? DirectEmbedding { get; set; }

        [JsonProperty("imports")]
        public bool? Imports { get; set; }

        [JsonProperty("exports")]
        public bool? Exports { get; set; }

        [JsonProperty("iframe_embedding")]
        public bool? IframeEmbedding { get; set; }

        [JsonProperty("private_models")]
        public bool? PrivateModels { get; set; }

        [JsonProperty("private_support")]
        public bool? PrivateSupport { get; set; }

        [JsonProperty("sharing")]
        public bool? Sharing { get; set; }

        [JsonProperty("see_shared")]
        public bool? SeeShared { get; set; }

        [JsonProperty("unbranded")]
        public bool? Unbranded { get; set; }

        [JsonProperty("viewer_api")]
        public bool? ViewerApi { get; set; }
        
        [JsonProperty("analytics_sessions")]
        public bool? AnalyticsSessions { get; set; }
        
        [JsonProperty("analytics_computations")]
        public bool? AnalyticsComputations { get; set; }
        
        [JsonProperty("gemstone")]
        public bool? Gemstone { get; set; }

        [JsonProperty("unlisted_models")]
        public bool? UnlistedModels { get; set; }

        [JsonProperty("saved_states")]
        public bool? SavedStates { get; set; }

        [JsonProperty("download_model")]
        public bool? DownloadModel { get; set; }

        [JsonProperty("private_profile")]
        public bool? PrivateProfile { get; set; }

        [JsonProperty("model_scripts")]
        public bool? ModelScripts { get; set; }

        [JsonProperty("versioning")]
        public bool? Versioning { get; set; }

        [JsonProperty("quicklook")]
        public bool? Quicklook { get; set; }

        /// <summary>
        /// Every property has a public setter, so the same type can be built in code and serialized
        /// with the same keys it is read with.
        /// </summary>
        [JsonProperty("admin")]
        public bool? Admin { get; set; }

        [JsonProperty("platform_api")]
        public bool? PlatformApi { get; set; }

        [JsonProperty("use_cdn")]
        public bool? UseCdn { get; set; }
    }
}
