/*
 * Maps the auth_groups, require_iframe and require_token JSON fields to properties. The two flags
 * stay false when their field is absent.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ElviDex.SDK.GeometryBackend.DTO
{
    public class GeometryBackendSettingsAuthTokenDto
    {
        [JsonProperty("auth_groups")]
        public List<string> AuthGroups { get; set; }

        [JsonProperty("require_iframe")]
        public bool RequireIframe { get; set; }

        [JsonProperty("require_token")]
        public bool RequireToken { get; set; }
    }
}
