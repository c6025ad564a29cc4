/*
 * Request body for transferring a model to a receiver given by id, together with a list of model
 * policy aliases.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ElviDex.SDK.PlatformBackend.DTO
{
  public class ModelTransferCreateDto
  {
    [JsonProperty("receiver_id")]
    public string ReceiverId { get; set; }

    [JsonProperty("policies")]
    public List<PolicyAliasModelEnum> Policies { get; set; }
  }
}
