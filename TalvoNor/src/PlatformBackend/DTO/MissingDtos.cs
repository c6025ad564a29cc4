/*
 * Holds request bodies for the platform API, which Newtonsoft serializes under the snake_case
 * names in each [JsonProperty].
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ElviDex.SDK.PlatformBackend.DTO
{
  /// <summary>
  /// Organization patch for its owner: the administrator's fields plus name and avatar.
  /// </summary>
  public class OrganizationPatchOwnerDto : OrganizationPatchAdministratorDto
  {
    [JsonProperty("name")]
    public string Name { get; set; }

    [JsonProperty("avatar")]
    public string Avatar { get; set; }
  }

  /// <summary>
  /// DomainCreateDto and DomainPatchDto carry the same single field but stay separate types,
  /// matching the separate create and patch parameter types of IDomainApi.
  /// </summary>
  public class DomainCreateDto
  {
    [JsonProperty("name")]
    public string Name { get; set; }
  }

  public class DomainPatchDto
  {
    [JsonProperty("name")]
    public string Name { get; set; }
  }

  public class SavedStateCreateDto
  {
    [JsonProperty("name")]
    public string Name { get; set; }

    [JsonProperty("description")]
    public string Description { get; set; }

    [JsonProperty("model_id")]
    public string ModelId { get; set; }

    /// <summary>
    /// Keys map to values held as strings, whatever kind of value they stand for.
    /// </summary>
    [JsonProperty("parameters")]
    public IDictionary<string, string> Parameters { get; set; }

    /// <summary>
    /// Nullable, so the visibility can be left unset. Newtonsoft writes an unset value as JSON null
    /// unless the serializer settings drop nulls.
    /// </summary>
    [JsonProperty("visibility")]
    public VisibilityEnum? Visibility { get; set; }

    [JsonProperty("settings")]
    public SavedStateSettingCreateDto Settings { get; set; }
  }

  /// <summary>
  /// Has the same fields and JSON names as SavedStateCreateDto, except that Settings is a
  /// SavedStateSettingPatchDto.
  /// </summary>
  public class SavedStatePatchDto
  {
    [JsonProperty("name")]
    public string Name { get; set; }

    [JsonProperty("description")]
    public string Description { get; set; }

    [JsonProperty("model_id")]
    public string ModelId { get; set; }

    [JsonProperty("parameters")]
    public IDictionary<string, string> Parameters { get; set; }

    [JsonProperty("visibility")]
    public VisibilityEnum? Visibility { get; set; }

    [JsonProperty("settings")]
    public SavedStateSettingPatchDto Settings { get; set; }
  }
}
