/*
 * Defines the filterable fields of several resource queries, each class deriving from Queriable of
 * itself and naming its properties with the backend's snake_case field names through JsonProperty.
 * A class here serves as the TQueryFilterable argument of a resource API, as DomainQuery does for
 * the domain API and ImageQuery for the image API, and the base API and QueryBody then build
 * Queriable instances over it when filters are created.
 */
using Newtonsoft.Json;
using System;
using ElviDex.SDK.PlatformBackend.DTO;

namespace ElviDex.SDK.PlatformBackend
{
    /// <summary>
    /// Every property here has a public setter, so callers can assign any of these client fields
    /// directly.
    /// </summary>
    public class ApiClientQuery : Queriable<ApiClientQuery>
    {
        [JsonProperty("client_id")]
        public string ClientId { get; set; }

        [JsonProperty("client_name")]
        public string ClientName { get; set; }

        [JsonProperty("client_secret")]
        public string ClientSecret { get; set; }

        [JsonProperty("refresh_token")]
        public Boolean RefreshToken { get; set; }

        [JsonProperty("access_token_lifetime")]
        public int AccessTokenLifetime { get; set; }

        [JsonProperty("refresh_token_lifetime")]
        public int RefreshTokenLifetime { get; set; }

        [JsonProperty("refresh_token_limit")]
        public int RefreshTokenLimit { get; set; }

        [JsonProperty("required_feature")]
        public string RequiredFeature { get; set; }
    }

    public class DomainQuery : Queriable<DomainQuery>
    {
        /// <summary>
        /// These properties have getters only and the class declares no constructor, so C# code
        /// cannot assign them after construction.
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; }

        [JsonProperty("name")]
        public string Name { get; }

        [JsonProperty("deleted_at")]
        public long? DeletedAt { get; }
    }

    public class ImageQuery : Queriable<ImageQuery>
    {
        /// <summary>
        /// A public field rather than a property; JsonProperty maps fields to the same JSON name in
        /// the same way.
        /// </summary>
        [JsonProperty("user_id")]
        public string UserId;

        [JsonProperty("alias")]
        public string Alias { get; set; }
    }

    public class OpenIdProviderQuery : Queriable<OpenIdProviderQuery>
    {
        [JsonProperty("id")]
        public string Id { get; }

        [JsonProperty("name")]
        public string Name { get; }

        [JsonProperty("client_id")]
        public string ClientId { get; }

        [JsonProperty("organization_id")]
        public string OrganizationId { get; }

        /// <summary>
        /// Unlike the other fields of this class, this one has a public setter.
        /// </summary>
        [JsonProperty("deleted_at")]
        public long? DeletedAt { get; set; }
    }

    public class OrganizationAnalyticsQuery : Queriable<OrganizationAnalyticsQuery>
    {
        /// <summary>
        /// Internal setters let only this assembly assign these values, while outside callers can
        /// read them.
        /// </summary>
        [JsonProperty("organization_id")]
        public string OrganizationId { get; internal set; }

        [JsonProperty("timestamp_type")]
        public AnalyticsTimestampTypeEnum TimestampType { get; internal set; }

        [JsonProperty("timestamp_date")]
        public long TimestampDate { get; internal set; }

        [JsonProperty("timestamp")]
        public string Timestamp { get; internal set; }
    }

    public class TagQuery : Queriable<TagQuery>
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// A nullable public field, so the absence of a value is distinct from zero.
        /// </summary>
        [JsonProperty("deleted_at")]
        public long? DeletedAt;
    }

    public class UserAnalyticsQuery : Queriable<UserAnalyticsQuery>
    {
        /// <summary>
        /// Same shape as the organization analytics filter, keyed by user_id instead of
        /// organization_id.
        /// </summary>
        [JsonProperty("user_id")]
        public string UserId { get; internal set; }

        [JsonProperty("timestamp_type")]
        public AnalyticsTimestampTypeEnum TimestampType { get; internal set; }

        [JsonProperty("timestamp_date")]
        public long TimestampDate { get; internal set; }

        [JsonProperty("timestamp")]
        public string Timestamp { get; internal set; }
    }
}
