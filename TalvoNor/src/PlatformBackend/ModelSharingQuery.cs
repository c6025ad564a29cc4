using System.Net.Http;
using System.Net.Http.Headers;
using ElviDex.SDK.Util;
using ElviDex.SDK.PlatformBackend.Client.Resources.Interfaces;
using ElviDex.SDK.PlatformBackend.DTO;
using ElviDex.SDK.PlatformBackend.DTO.Response;
using Newtonsoft.Json.Linq;
using ElviDex.SDK.Client;
using ElviDex.SDK.PlatformBackend.Client.Resources.Interfaces.Generic;

namespace ElviDex.SDK.PlatformBackend
{
    #region Queries

    /// <summary>
    /// ModelSharingQuery model sharing options
    /// </summary>
    public class ModelSharingQuery : Queriable<ModelSharingQuery>
    {
        /// <summary> Filter by model sharing user is </summary>
        [Newtonsoft.Json.JsonProperty("user_id")]
        public string UserId { get; set; }

        /// <summary> Filter by model the model_sharing is </summary>
        [Newtonsoft.Json.JsonProperty("model_id")]
        public string ModelId { get; set; }

        /// <summary> Filter by model sharing having alias for a policy </summary>
        [Newtonsoft.Json.JsonProperty("policy_alias")]
        public bool PolicyAlias { get; set; }
    }

    #endregion
}
