using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using ElviDex.SDK.Util;
using ElviDex.SDK.PlatformBackend.Client.Resources.Interfaces;
using ElviDex.SDK.PlatformBackend.DTO;
using ElviDex.SDK.PlatformBackend.DTO.Response;
using ElviDex.SDK.PlatformBackend.DTO.Request;
using ElviDex.SDK.Client;
using ElviDex.SDK.PlatformBackend.Client.Resources.Interfaces.Generic;

namespace ElviDex.SDK.PlatformBackend
{
    #region Queries

    /// <summary>
    /// Notification query options
    /// </summary>
    public class NotificationQuery : Queriable<NotificationQuery>
    {
        /// <summary>
        /// Filter by id
        /// </summary>
        [Newtonsoft.Json.JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// Filter by valid until
        /// </summary>
        [Newtonsoft.Json.JsonProperty("valid_until")]
        public long? ValidUntil { get; set; }

        /// <summary>
        /// Filter by user id
        /// </summary>
        [Newtonsoft.Json.JsonProperty("user_id")]
        public string UserId { get; set; }

        /// <summary>
        /// Filter by model id
        /// </summary>
        [Newtonsoft.Json.JsonProperty("model_id")]
        public string ModelId { get; set; }

        /// <summary>
        /// Filter by receiver (subject) id
        /// </summary>
        [Newtonsoft.Json.JsonProperty("receiver_id")]
        public string ReceiverId { get; set; }

        /// <summary>
        /// Filter by organization id
        /// </summary>
        [Newtonsoft.Json.JsonProperty("organization_id")]
        public string OrganizationId { get; set; }

        /// <summary>
        /// Filter by document id
        /// </summary>
        [Newtonsoft.Json.JsonProperty("document_id")]
        public string DocumentId { get; set; }

        /// <summary>
        /// Filter by saved state id
        /// </summary>
        [Newtonsoft.Json.JsonProperty("saved_state_id")]
        public string SavedStateId { get; set; }

        /// <summary>
        /// Filter by created at
        /// </summary>
        [Newtonsoft.Json.JsonProperty("created_at")]
        public long? CreatedAt { get; set; }

        /// <summary>
        /// Filter by updated at
        /// </summary>
        [Newtonsoft.Json.JsonProperty("updated_at")]
        public long? UpdatedAt { get; set; }

        /// <summary>
        /// Filter by creator
        /// </summary>
        [Newtonsoft.Json.JsonProperty("creator")]
        public NotificationCreatorEnum? Creator { get; set; }

        /// <summary>
        /// Filter by level
        /// </summary>
        [Newtonsoft.Json.JsonProperty("level")]
        public NotificationLevelEnum? Level { get; set; }

        /// <summary>
        /// Filter by class
        /// </summary>
        [Newtonsoft.Json.JsonProperty("class")]
        public NotificationClassEnum? Class { get; set; }

        /// <summary>
        /// Filter by type
        /// </summary>
        [Newtonsoft.Json.JsonProperty("type")]
        public NotificationTypeEnum? Type { get; set; }

        /// <summary>
        /// Filter by read
        /// </summary>
        [Newtonsoft.Json.JsonProperty("read")]
        public bool? Read { get; set; }

    }
    #endregion

    internal class NotificationApi
        : BaseResourceApi<NotificationDto, NotificationGetEmbeddableFields, NotificationQueryEmbeddableFields,
            NotificationQuery, NotificationCreateDto, NotificationPatchDto>,
            INotificationApi
    {
        public NotificationApi(PlatformHttpClient client) : base(client) { }

        protected override string ResourcePrefix() { return "notifications"; }

        /// <summary>
        /// Takes no body and marks every notification of the caller as read in one request.
        /// </summary>
        public Task<PostResponseDto> MarkAllAsRead()
        {
            return this.Client.GenericPlatformPostRequest(MakeResourcePath("read_all"));
        }

        /// <summary>
        /// Embed values become a query string only when at least one is passed, so the URL stays
        /// bare otherwise.
        /// </summary>
        public Task<GetResponseDto<NotificationSummaryDto>> Summary(params NotificationsSummaryEmbeddableFields[] embed)
        {
            var url = new StringBuilder(MakeResourcePath("summary"));
            // A params array is never null when called normally, but passing an explicit null
            // would throw here.
            if (embed.Length > 0)
            {
                // With two embed fields, the URL becomes "summary?" followed by the client's
                // encoding of both.
                url.Append("?" + this.Client.GetQueryStringForEmbeddableProperties(embed));
            }

            return this.Client.GenericPlatformGetRequest<NotificationSummaryDto>(url.ToString());
        }
    }
}
