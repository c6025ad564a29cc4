/*
 * Read-side shapes for an OpenID provider response: the provider, its JSON web keys and its
 * additional parameters. Every setter is internal, so consumers outside the SDK cannot change a
 * received object. Newtonsoft.Json still populates these objects through the JsonProperty
 * attributes.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ElviDex.SDK.PlatformBackend.DTO.Response
{
    /// <summary>
    /// Uses the same keys as JsonWebKeyRequestDto, so a key read from a response can be copied
    /// field by field into a request.
    /// </summary>
    public sealed class JsonWebKeyDto
    {
        [JsonProperty("kid")]
        public string Kid { get; internal set; }

        [JsonProperty("alg")]
        public string Alg { get; internal set; }

        [JsonProperty("kty")]
        public string Kty { get; internal set; }

        [JsonProperty("e")]
        public string E { get; internal set; }

        [JsonProperty("n")]
        public string N { get; internal set; }

        [JsonProperty("use")]
        public string Use { get; internal set; }
    }

    public sealed class OpenIdProviderAdditionalParametersDto
    {
        [JsonProperty("prompt")]
        public string Prompt { get; internal set; }

        [JsonProperty("hd")]
        public string Hd { get; internal set; }
    }

    public sealed class OpenIdProviderDto
    {
        [JsonProperty("id")]
        public string Id { get; internal set; }

        [JsonProperty("name")]
        public string Name { get; internal set; }

        [JsonProperty("client_id")]
        public string ClientId { get; internal set; }

        [JsonProperty("client_secret")]
        public string ClientSecret { get; internal set; }

        [JsonProperty("auth_endpoint")]
        public string AuthEndpoint { get; internal set; }

        [JsonProperty("token_endpoint")]
        public string TokenEndpoint { get; internal set; }

        /// <summary>
        /// CreatedAt and UpdatedAt are non-nullable longs, so a missing key reads as 0. DeletedAt
        /// is long? and stays null when the key is absent or null.
        /// </summary>
        [JsonProperty("created_at")]
        public long CreatedAt { get; internal set; }

        [JsonProperty("updated_at")]
        public long UpdatedAt { get; internal set; }

        [JsonProperty("deleted_at")]
        public long? DeletedAt { get; internal set; }

        [JsonProperty("organization_id")]
        public string OrganizationId { get; internal set; }

        /// <summary>
        /// Carries the embedded organization alongside OrganizationId. It stays null when the
        /// response omits the organization key.
        /// </summary>
        [JsonProperty("organization")]
        public OrganizationPublicDto Organization { get; internal set; }

        /// <summary>
        /// Pkce and the other plain bools read as false when their key is missing.
        /// </summary>
        [JsonProperty("pkce")]
        public bool Pkce { get; internal set; }

        [JsonProperty("json_web_keys")]
        public List<JsonWebKeyDto> JsonWebKeys { get; internal set; }

        [JsonProperty("check_email_verified")]
        public string CheckEmailVerified { get; internal set; }

        [JsonProperty("auth_group_owner")]
        public string AuthGroupOwner { get; internal set; }

        [JsonProperty("auth_group_admin")]
        public string AuthGroupAdmin { get; internal set; }

        [JsonProperty("auth_group_manager")]
        public string AuthGroupManager { get; internal set; }

        [JsonProperty("auth_group_user")]
        public string AuthGroupUser { get; internal set; }

        /// <summary>
        /// These defaults apply only when the JSON lacks the key; Newtonsoft.Json overwrites them
        /// with any value present.
        /// </summary>
        [JsonProperty("jwk_endpoint")]
        public string JwkEndpoint { get; internal set; } = null;

        [JsonProperty("use_identity_provider")]
        public bool UseIdentityProvider { get; internal set; } = false;

        [JsonProperty("nonce")]
        public bool Nonce { get; internal set; } = false;

        [JsonProperty("additional_parameters")]
        public OpenIdProviderAdditionalParametersDto AdditionalParameters { get; internal set; } = null;
    }
}
