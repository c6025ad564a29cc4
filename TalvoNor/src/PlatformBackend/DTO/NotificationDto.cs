/*
 * Request bodies for notifications. The patch shape can only set the read flag, and the create
 * shape names a receiver, optional ids of related items, and creator, level, class and type.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ElviDex.SDK.PlatformBackend.DTO
{
  public class NotificationPatchDto
  {
    [JsonProperty("read")]
    public bool? Read { get; set; }
  }

  public class NotificationCreateDto
  {
    [JsonProperty("receiver_id")]
    public string ReceiverId { get; set; }

    [JsonProperty("description")]
    public string Description { get; set; }

    [JsonProperty("model_id")]
    public string ModelId { get; set; }

    [JsonProperty("user_id")]
    public string UserId { get; set; }

    [JsonProperty("saved_state_id")]
    public string SavedStateId { get; set; }

    [JsonProperty("organization_id")]
    public string OrganizationId { get; set; }

    [JsonProperty("document_id")]
    public string DocumentId { get; set; }

    /// <summary>
    /// Typed as long here, while the other DTOs use int for valid_until.
    /// </summary>
    [JsonProperty("valid_until")]
    public long? ValidUntil { get; set; }

    /// <summary>
    /// Creator, level and class are not nullable, so each is always sent, as the enum's default
    /// value if left unset. Only Type may be null.
    /// </summary>
    [JsonProperty("creator")]
    public NotificationCreatorEnum Creator { get; set; }

    [JsonProperty("level")]
    public NotificationLevelEnum Level { get; set; }

    [JsonProperty("class")]
    public NotificationClassEnum Class { get; set; }

    [JsonProperty("type")]
    public NotificationTypeEnum? Type { get; set; }

    [JsonProperty("policies")]
    public List<PolicyAliasModelEnum> Policies { get; set; }
  }
}
