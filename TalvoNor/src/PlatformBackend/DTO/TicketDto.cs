using Newtonsoft.Json;
using System.Collections.Generic;

namespace ElviDex.SDK.PlatformBackend.DTO
{
  /// <summary>
  /// Decrypted ticket
  /// </summary>
  public class DecryptedTicketDto
  {
    /// <summary>
    /// the model's id
    /// </summary>
    [JsonProperty("model_id")]
    public string ModelId { get; set; }

    /// <summary>
    /// Access domains of the model
    /// </summary>
    [JsonProperty("accessdomains")]
    public List<string> AccessDomains { get; set; }

    /// <summary>
    /// ticket is for the model author
    /// </summary>
    [JsonProperty("author")]
    public bool Author { get; set; }

    /// <summary>
    /// ticket is for public access
    /// </summary>
    [JsonProperty("pub")]
    public bool Pub { get; set; }

    /// <summary>
    /// ticket will be filled with this information
    /// </summary>
    [JsonProperty("type")]
    public TicketTypeEnum Type { get; set; }

    /// <summary>
    /// valid until this date
    /// </summary>
    [JsonProperty("until")]
    public string Until { get; set; }

    /// <summary>
    /// ticket requires the second ID of a session
    /// </summary>
    [JsonProperty("use_id2")]
    public bool UseId2 { get; set; }
  }

  /// <summary>
  /// A DTO class that represents a decrypted ticket.
  /// </summary>
  public class DecryptTicketResultDto
  {
    /// <summary>
    /// The model data
    /// </summary>
    [JsonProperty("model")]
    public ModelBaseDto Model { get; set; }

    /// <summary>
    /// The ticket
    /// </summary>
    [JsonProperty("ticket")]
    public DecryptedTicketDto Ticket { get; set; }
  }

  /// <summary>
  /// A DTO class that represents backend ticket.
  /// </summary>
  public class ModelTicketDto
  {
    /// <summary>
    /// Ticket to pass to backend
    /// </summary>
    [JsonProperty("ticket")]
    public string Ticket { get; set; }
  }
}
