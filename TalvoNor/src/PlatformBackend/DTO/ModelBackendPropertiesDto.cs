using Newtonsoft.Json;
using ModelTrustEnum = ElviDex.SDK.GeometryBackend.DTO.ModelTrustEnum;

namespace ElviDex.SDK.PlatformBackend.DTO
{
  /// <summary>
  /// Backend messages, like error messages shown while loading a model.
  /// </summary>
  public class BackendMessageDto
  {
    /// <summary>
    /// Message presented to the user in a meaningful way, e.g. when a model could not be loaded. May contain HTML tags.
    /// </summary>
    [JsonProperty("display_message")]
    public string DisplayMessage { get; set; }

    /// <summary>
    /// Message that a user of backend users should see. E.g., when the session gets timed out. Should be translated in the backend users language and presented directly to an end user.
    /// </summary>
    [JsonProperty("user_message")]
    public string UserMessage { get; set; }

    /// <summary>
    /// Time in seconds that was consumed by a session
    /// </summary>
    [JsonProperty("used_time")]
    public int? UsedTime { get; set; }

    /// <summary>
    /// Time in seconds that is maximal available to a session
    /// </summary>
    [JsonProperty("max_time")]
    public int? MaxTime { get; set; }

    /// <summary>
    /// Size in bytes that is maximal available to e.g. export a file
    /// </summary>
    [JsonProperty("max_size")]
    public int? MaxSize { get; set; }

    /// <summary>
    /// Reason why something was denied to the user
    /// </summary>
    [JsonProperty("deny_reason")]
    public string DenyReason { get; set; }

    /// <summary>
    /// Original string from the backend
    /// </summary>
    [JsonProperty("original_unparsed")]
    public string OriginalUnparsed { get; set; }
  }

  /// <summary>
  /// Compute limits of a model. Every setting except FileType and Trust is nullable, so a missing
  /// JSON value stays null and can be told apart from an explicit zero or false. FileType and Trust
  /// are non-nullable enums, so an absent value comes back as the enum's default member.
  /// </summary>
  public class ModelBackendSettingsComputeDto
  {
    /// <summary>
    /// Script should not be parsed and denied
    /// </summary>
    [JsonProperty("deny_script")] public bool? DenyScript { get; set; }

    /// <summary>
    /// File type of the model
    /// </summary>
    [JsonProperty("ftype")] public ModelFileTypeEnum FileType { get; set; }

    /// <summary>
    /// Always start a session with the preload set of assets
    /// </summary>
    [JsonProperty("initial_warmup")] public bool? InitialWarmup { get; set; }

    /// <summary>
    /// Maximum compute time in milliseconds
    /// </summary>
    [JsonProperty("max_comp_time")] public int? MaxCompTime { get; set; }

    /// <summary>
    /// Maximum result size in kilobytes, e.g., for 3dm or stl files
    /// </summary>
    [JsonProperty("max_export_size")] public int? MaxExportSize { get; set; }

    /// <summary>
    /// Maximum idle time in minutes
    /// </summary>
    [JsonProperty("max_idle_minutes")] public int? MaxIdleMinutes { get; set; }

    /// <summary>
    /// Maximum uploaded model file size in kilobytes
    /// </summary>
    [JsonProperty("max_model_size")] public int? MaxModelSize { get; set; }

    /// <summary>
    /// Maximum size of returned output, e.g. model properties
    /// </summary>
    [JsonProperty("max_output_size")] public int? MaxOutputSize { get; set; }

    /// <summary>
    /// Maximum texture size in kilobytes
    /// </summary>
    [JsonProperty("max_texture_size")] public int? MaxTextureSize { get; set; }

    /// <summary>
    /// Maximum time in milliseconds to wait for grasshopper. Grasshopper requests longer than this fail.
    /// </summary>
    [JsonProperty("max_wait_time")] public int? MaxWaitTime { get; set; }

    /// <summary>
    /// Up to how many instances should a model be kept loaded
    /// </summary>
    [JsonProperty("num_loaded_max")] public int? NumLoadedMax { get; set; }

    /// <summary>
    /// How many instances should a model be at least loaded
    /// </summary>
    [JsonProperty("num_loaded_min")] public int? NumLoadedMin { get; set; }

    /// <summary>
    /// How many Rhino instances should be preloaded (output cache will be prefilled)
    /// </summary>
    [JsonProperty("num_preloaded_min")] public int? NumPreloadedMin { get; set; }

    /// <summary>
    /// Rate limit of sessions created
    /// </summary>
    [JsonProperty("session_rate_limit")] public int? SessionRateLimit { get; set; }

    /// <summary>
    /// Amount of trust in the backend model
    /// </summary>
    [JsonProperty("trust")] public ModelTrustEnum Trust { get; set; }
  }

  /// <summary>
  /// Token rules that govern access to a model. AuthGroups keeps each group string exactly as it
  /// appears in the token, so comparisons are done on the full string.
  /// </summary>
  public class ModelBackendSettingsTokenDto
  {
    /// <summary>
    /// Authorization groups, which are accepted for permission. Full, unparsed string from the token. Format: 'ElviDex|&lt;group1&gt;|&lt;group1&gt;' for backend users, 'SD|Plugin|&lt;GUID&gt;' for plugins. Multiple strings can be stored.
    /// </summary>
    [JsonProperty("auth_groups")]
    public System.Collections.Generic.List<string> AuthGroups { get; set; }

    /// <summary>
    /// Token requires an iframe session.
    /// </summary>
    [JsonProperty("require_iframe")] public bool? RequireIframe { get; set; }

    /// <summary>
    /// Token is required
    /// </summary>
    [JsonProperty("require_token")] public bool? RequireToken { get; set; }
  }

  /// <summary>
  /// Ticket rules of a model. The nullable flags let a reply leave a setting out without it reading
  /// as false.
  /// </summary>
  public class ModelBackendSettingsTicketDto
  {
    /// <summary>
    /// Ticket is for public access
    /// </summary>
    [JsonProperty("pub")] public bool? Public { get; set; }

    /// <summary>
    /// List of allowed domains. May include an IP and not be an actual domain, if allowed by the backend configuration
    /// </summary>
    [JsonProperty("accessdomains")] public System.Collections.Generic.List<string> Accessdomains { get; set; }

    /// <summary>
    /// Whether backend access settings have been set in this ticket
    /// </summary>
    [JsonProperty("backendaccess")] public bool? Backendaccess { get; set; }
  }

  /// <summary>
  /// Groups the compute, ticket and token settings. Any of the three may be null when the reply
  /// leaves it out, so check each before reading its members.
  /// </summary>
  public class ModelBackendSettingsDto
  {
    /// <summary>
    /// Compute limits. Null when the reply has no "compute" object.
    /// </summary>
    [JsonProperty("compute")] public ModelBackendSettingsComputeDto Compute { get; set; }

    /// <summary>
    /// Ticket settings. Null when the reply has no "ticket" object.
    /// </summary>
    [JsonProperty("ticket")] public ModelBackendSettingsTicketDto Ticket { get; set; }

    /// <summary>
    /// Token settings. Null when the reply has no "token" object.
    /// </summary>
    [JsonProperty("token")] public ModelBackendSettingsTokenDto Token { get; set; }
  }

  /// <summary>
  /// Backend state of a model, made of a status, a message and the settings. It arrives as
  /// ModelDto.BackendProperties only when requested.
  /// </summary>
  public class ModelBackendPropertiesDto
  {
    /// <summary>
    /// Raw status text under the JSON key "stat". It is kept as a string, so new status values from
    /// the backend do not fail deserialization.
    /// </summary>
    [JsonProperty("stat")] public string Status { get; set; }

    /// <summary>
    /// Message under the JSON key "msg". May be null when the backend has nothing to report.
    /// </summary>
    [JsonProperty("msg")] public BackendMessageDto Message { get; set; }

    /// <summary>
    /// Settings in effect for the model. Null when the reply does not include them.
    /// </summary>
    [JsonProperty("settings")] public ModelBackendSettingsDto Settings { get; set; }
  }
}
