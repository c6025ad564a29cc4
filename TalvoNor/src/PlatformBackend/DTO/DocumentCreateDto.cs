/*
 * Request body for creating a document. Its content travels in the Document string next to its
 * content type and file name, while the two flags and the start time are nullable.
 */
using Newtonsoft.Json;

namespace ElviDex.SDK.PlatformBackend.DTO
{
  public class DocumentCreateDto
  {
    [JsonProperty("type")]
    public string Type { get; set; }

    [JsonProperty("description")]
    public string Description { get; set; }

    [JsonProperty("valid_from")]
    public int? ValidFrom { get; set; }

    [JsonProperty("requires_acceptance")]
    public bool? RequiresAcceptance { get; set; }

    [JsonProperty("account_owner")]
    public bool? AccountOwner { get; set; }

    [JsonProperty("content_type")]
    public string ContentType { get; set; }

    [JsonProperty("filename")]
    public string Filename { get; set; }
    
    [JsonProperty("document")]
    public string Document { get; set; }
  }
}
