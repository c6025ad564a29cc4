/*
 * Request body for patching an OpenID provider. It has the same keys, types and defaults as
 * OpenIdProviderCreateDto and reuses its JsonWebKeyRequestDto.
 */
using Newtonsoft.Json;
using ElviDex.SDK.PlatformBackend.DTO.Request;
using ElviDex.SDK.PlatformBackend.DTO.Response;
using System.Collections.Generic;

namespace ElviDex.SDK.PlatformBackend.DTO.Request
{
    public class OpenIdProviderPatchDto
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("client_id")]
        public string ClientId { get; set; }

        [JsonProperty("client_secret")]
        public string ClientSecret { get; set; }

        [JsonProperty("auth_endpoint")]
        public string AuthEndpoint { get; set; }

        [JsonProperty("token_endpoint")]
        public string TokenEndpoint { get; set; }

        [JsonProperty("organization_id")]
        public string OrganizationId { get; set; }

        /// <summary>
        /// A non-nullable bool is always serialized, so a patch built without setting Pkce sends
        /// pkce as false.
        /// </summary>
        [JsonProperty("pkce")]
        public bool Pkce { get; set; }

        /// <summary>
        /// Whether null fields are omitted or sent as null depends on the serializer settings in
        /// use; none are set per property here.
        /// </summary>
        [JsonProperty("json_web_keys")]
        public List<JsonWebKeyRequestDto> JsonWebKeys { get; set; }

        [JsonProperty("check_email_verified")]
        public string CheckEmailVerified { get; set; }

        [JsonProperty("auth_group_owner")]
        public string AuthGroupOwner { get; set; }

        [JsonProperty("auth_group_admin")]
        public string AuthGroupAdmin { get; set; }

        [JsonProperty("auth_group_manager")]
        public string AuthGroupManager { get; set; }

        [JsonProperty("auth_group_user")]
        public string AuthGroupUser { get; set; }

        /// <summary>
        /// These setters are internal, so outside the SDK assembly these members stay at their
        /// defaults. A patch sent from there carries jwk_endpoint null, use_identity_provider
        /// false, nonce false and additional_parameters null, unless the settings suppress nulls.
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
