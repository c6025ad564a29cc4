/*
 * Request bodies for saved states. Two shapes share a state with a user under one policy alias or
 * under a list of them, and two more create or patch viewer settings tagged with a version.
 */
using Newtonsoft.Json;
using ElviDex.SDK.PlatformBackend.DTO;
using System;
using System.Collections.Generic;

namespace ElviDex.SDK.PlatformBackend.DTO
{
  public class SavedStateSharingCreateDto
  {
    [JsonProperty("saved_state_id")]
    public string SavedStateId { get; set; }

    [JsonProperty("user_id")]
    public string UserId { get; set; }

    /// <summary>
    /// Not nullable, so the enum's default value is sent if the property is left unset.
    /// </summary>
    [JsonProperty("policy_alias")]
    public PolicyAliasSavedStateEnum PolicyAlias { get; set; }
  }

  public class SavedStateSharingMultiplePoliciesCreateDto
  {
    [JsonProperty("saved_state_id")]
    public string SavedStateId { get; set; }

    [JsonProperty("user_id")]
    public string UserId { get; set; }

    [JsonProperty("policy_aliases")]
    public List<PolicyAliasSavedStateEnum> PolicyAliases { get; set; }
  }

  public class SavedStateSettingPatchDto
  {
    [JsonProperty("version")]
    public string Version { get; set; }

    /// <summary>
    /// Typed as object, so any value Newtonsoft can serialize is sent in its own shape, such as a
    /// nested dictionary.
    /// </summary>
    [JsonProperty("viewer_settings")]
    public object ViewerSettings { get; set; }
  }

  public class SavedStateSettingCreateDto
  {
    [JsonProperty("version")]
    public string Version { get; set; }

    [JsonProperty("viewer_settings")]
    public object ViewerSettings { get; set; }
  }
}
