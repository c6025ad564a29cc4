/*
 * Request bodies for creating an OpenID provider: the main DTO, a JSON web key entry and an
 * additional-parameters holder, each bound to snake_case keys by Newtonsoft.Json.
 */
using Newtonsoft.Json;
using ElviDex.SDK.PlatformBackend.DTO.Response;
using System.Collections.Generic;

namespace ElviDex.SDK.PlatformBackend.DTO.Request
{
    /// <summary>
    /// Request-side counterpart of the response additional-parameters DTO, with public setters so
    /// callers can fill it.
    /// </summary>
    public sealed class OpenIdProviderAdditionalParametersRequestDto
    {
        [JsonProperty("prompt")]
        public string Prompt { get; set; }

        [JsonProperty("hd")]
        public string Hd { get; set; }
    }

    /// <summary>
    /// Uses the JWK member names as keys. The e and n members are the RSA public exponent and
    /// modulus, carried as strings.
    /// </summary>
    public sealed class JsonWebKeyRequestDto
    {
        [JsonProperty("kid")]
        public string Kid { get; set; }

        [JsonProperty("alg")]
        public string Alg { get; set; }

        [JsonProperty("kty")]
        public string Kty { get; set; }

        [JsonProperty("e")]
        public string E { get; set; }

        [JsonProperty("n")]
        public string N { get; set; }

        [JsonProperty("use")]
        public string Use { get; set; }
    }

    public class OpenIdProviderCreateDto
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
        /// Pkce is a plain bool, so every serialized request carries it, with false unless it is
        /// set.
        /// </summary>
        [JsonProperty("pkce")]
        public bool Pkce { get; set; }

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
        /// These four members have internal setters and defaults, so code outside the SDK assembly
        /// cannot set them and sends null or false. Newtonsoft.Json can still fill them on
        /// deserialization because they carry JsonProperty.
        /// </summary>
        [JsonProperty("jwk_endpoint")]
        public string JwkEndpoint { get; internal set; } = null;

        [JsonProperty("use_identity_provider")]
        public bool UseIdentityProvider { get; internal set; } = false;

        [JsonProperty("nonce")]
        public bool Nonce { get; internal set; } = false;

        /// <summary>
        /// Typed as the response-namespace OpenIdProviderAdditionalParametersDto, which is why that
        /// namespace is imported.
        /// </summary>
        [JsonProperty("additional_parameters")]
        public OpenIdProviderAdditionalParametersDto AdditionalParameters { get; internal set; } = null;
    }
}
