using Newtonsoft.Json;
using System.Collections.Generic;

namespace ElviDex.SDK.PlatformBackend.DTO
{
  /// <summary>
  /// A DTO class that represents the backend system token.
  /// </summary>
  public class BackendSystemTokenDto
  {
    /// <summary>
    /// A token that can be used by a plugin to bootstrap a model. The token can be used to make operations to this model or to create new ones.
    /// </summary>
    [JsonProperty("access_token")]
    public string AccessToken { get; set; }

    /// <summary>
    /// URL of the model management page where a user can edit the model.
    /// </summary>
    [JsonProperty("model_mgmt_url")]
    public string ModelMgmtUrl { get; set; }

    /// <summary>
    /// URL of the model view page that can be embedded in an iframe.
    /// </summary>
    [JsonProperty("model_view_url")]
    public string ModelViewUrl { get; set; }
  }

  /// <summary>
  /// A DTO class that represents the model token.
  /// </summary>
  public class ModelTokenDto
  {
    /// <summary>
    /// A token that can be used by a plugin to bootstrap a model. The token can be used to make operations to this model or to create new ones.
    /// </summary>
    [JsonProperty("access_token")]
    public string AccessToken { get; set; }

    /// <summary>
    /// URL of the model management page where a user can edit the model.
    /// </summary>
    [JsonProperty("model_mgmt_url")]
    public string ModelMgmtUrl { get; set; }

    /// <summary>
    /// URL of the model view page that can be embedded in an iframe.
    /// </summary>
    [JsonProperty("model_view_url")]
    public string ModelViewUrl { get; set; }

    /// <summary>
    /// A single geometry backend id under the JSON key "guid". It uses the same key as
    /// ModelPublicDto.GeometryBackendId.
    /// </summary>
    [JsonProperty("guid")]
    public string GeometryBackendId { get; set; }

    /// <summary>
    /// Several geometry backend ids under "guids". The reply may fill this instead of, or as well
    /// as, the single id.
    /// </summary>
    [JsonProperty("guids")]
    public List<string> GeometryBackendIds { get; set; }
  }
}
