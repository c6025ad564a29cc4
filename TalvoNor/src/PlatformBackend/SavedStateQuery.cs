using System.Net.Http;
using System.Net.Http.Headers;
using ElviDex.SDK.Util;
using ElviDex.SDK.PlatformBackend.Client.Resources.Interfaces;
using ElviDex.SDK.PlatformBackend.DTO;
using ElviDex.SDK.PlatformBackend.DTO.Response;
using ElviDex.SDK.Client;
using ElviDex.SDK.PlatformBackend.Client.Resources.Interfaces.Generic;

namespace ElviDex.SDK.PlatformBackend
{
    #region Queries

    /// <summary>
    /// SavedStateSharing query options
    /// </summary>
    public class SavedStateSharingQuery : Queriable<SavedStateSharingQuery>
    {
        /// <summary>
        /// Filter by saved state sharing user is
        /// </summary>
        [Newtonsoft.Json.JsonProperty("user_id")]
        public string UserId { get; set; }

        /// <summary>
        /// Filter by saved state sharing saved state is
        /// </summary>
        [Newtonsoft.Json.JsonProperty("saved_state_id")]
        public string SavedStateId { get; set; }

        /// <summary>
        /// Filter by saved state sharing having alias for a policy
        /// </summary>
        [Newtonsoft.Json.JsonProperty("policy_alias")]
        public bool PolicyAlias { get; set; }
    }

    /// <summary>
    /// SavedState query options
    /// </summary>
    public class SavedStateQuery : Queriable<SavedStateQuery>
    {
        /// <summary>
        /// Filter by name
        /// </summary>
        [Newtonsoft.Json.JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Filter by description
        /// </summary>
        [Newtonsoft.Json.JsonProperty("description")]
        public string Description { get; set; }

        /// <summary>
        /// Filter by model
        /// </summary>
        [Newtonsoft.Json.JsonProperty("model_id")]
        public string ModelId { get; set; }

        /// <summary>
        /// Filter by owner
        /// </summary>
        [Newtonsoft.Json.JsonProperty("owner_id")]
        public string OwnerId { get; set; }

        /// <summary>
        /// Filter by visibility
        /// </summary>
        [Newtonsoft.Json.JsonProperty("visibility")]
        public VisibilityFilterEnum Visibility { get; }

        /// <summary>
        /// Filter by visibility nominal
        /// </summary>
        [Newtonsoft.Json.JsonProperty("visibility_nominal")]
        public VisibilityFilterEnum VisibilityNominal { get; }

        /// <summary>
        /// Filter by organization
        /// </summary>
        [Newtonsoft.Json.JsonProperty("organization_id")]
        public string OrganizationId { get; }

        /// <summary>
        /// Filter by created at
        /// </summary>
        [Newtonsoft.Json.JsonProperty("created_at")]
        public int? CreatedAt { get; set; }

        /// <summary>
        /// Filter by updated at
        /// </summary>
        [Newtonsoft.Json.JsonProperty("updated_at")]
        public int? UpdatedAt { get; set; }

    }
    #endregion
}
