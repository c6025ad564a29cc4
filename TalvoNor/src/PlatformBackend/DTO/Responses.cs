using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

namespace ElviDex.SDK.PlatformBackend.DTO
{
  /// <summary>
  /// A DTO class that represents a base response from the Platform Backend API.
  /// </summary>
  public class BaseResponseDto
  {
    /// <summary>
    /// If the request was successful
    /// </summary>
    [JsonProperty("success")]
    public bool Success { get; set; }

    /// <summary>
    /// The API version that was used for this request - using the latest patch version
    /// </summary>
    [JsonProperty("version")]
    public string Version { get; set; }
  }

  /// <summary>
  /// A DTO class that represents a response of the Platform Backend API's GET method.
  /// </summary>
  public class GetResponseDto<T> : BaseResponseDto
  {
    /// <summary>
    /// The requested data. The contents depend on the requested resource
    /// </summary>
    [JsonProperty("data")]
    public T Data { get; set; }
  }

  /// <summary>
  /// A DTO class that represents a response of the Platform Backend API's POST method.
  /// </summary>
  public class PostResponseDto : BaseResponseDto { }

  /// <summary>
  /// A DTO class that represents a response of the Platform Backend API's POST method that creates a new resource.
  /// </summary>
  public class CreateResponseDto<T> : BaseResponseDto
  {
    /// <summary>
    /// An empty object indicating that the resource has been successfully created
    /// </summary>
    [JsonProperty("data")]
    public T Data { get; set; }
  }

  /// <summary>
  /// A DTO class that represents the pagination info of a Platform Backend API's response to a QUERY request
  /// </summary>
  public class PaginationDto
  {
    /// <summary>
    /// The actual limit that applies onto this result
    /// </summary>
    [JsonProperty("limit")]
    public int Limit { get; set; }

    /// <summary>
    /// Pagination offset to query the next results. Null if there are no more results
    /// </summary>
    [JsonProperty("next_offset")]
    public string NextOffset { get; set; }
  }

  /// <summary>
  /// A DTO class that represents the data of a response to a QUERY request of the Platform Backend API.
  /// </summary>
  public class QueryResponseDtoData<T>
  {
    /// <summary>
    /// The list of models that were found for the query.
    /// </summary>
    [JsonProperty("result")]
    public List<T> Result { get; set; }

    /// <summary>
    /// Pagination information
    /// </summary>
    [JsonProperty("pagination")]
    public PaginationDto Pagination { get; set; }
  }

  /// <summary>
  /// A DTO class that represents a response of the Platform Backend API's QUERY method.
  /// </summary>
  public class QueryResponseDto<T> : BaseResponseDto
  {
    /// <summary>
    /// Wraps both the result list and the paging info. Read Data.Pagination.NextOffset to fetch the
    /// next page. NextOffset is null on the last page.
    /// </summary>
    [JsonProperty("data")]
    public QueryResponseDtoData<T> Data { get; set; }
  }

  /// <summary>
  /// A DTO class that represents a response of the Platform Backend API's PATCH method.
  /// </summary>
  public class PatchResponseDto<T> : BaseResponseDto
  {
    /// <summary>
    /// List of properties actually patched (maybe the input list contained patch properties that were ignored)
    /// </summary>
    [JsonProperty("patched_properties")]
    public List<string> PatchedProperties { get; set; }

    /// <summary>
    /// Returns the patched resource from the backend
    /// </summary>
    [JsonProperty("data")]
    public T Data { get; set; }
  }

  /// <summary>
  /// A DTO class that represents a response of the Platform Backend API's DELETE method.
  /// </summary>
  public class DeleteResponseDto : BaseResponseDto { }

  /// <summary>
  /// A DTO class that represents the data of a response to an error from the Platform Backend API.
  /// </summary>
  public class ErrorResponseDtoData
  {
    /// <summary>
    /// The actual error message
    /// </summary>
    [JsonProperty("message")]
    public string Message { get; set; }

    /// <summary>
    /// Description of the error
    /// </summary>
    [JsonProperty("description")]
    public string Description { get; set; }

    /// <summary>
    /// URL to check for this error online
    /// </summary>
    [JsonProperty("href")]
    public string Href { get; set; }

    /// <summary>
    /// HTTP response code
    /// </summary>
    [JsonProperty("code")]
    public int? Code { get; set; }

    /// <summary>
    /// Contains fields and field-specific errors if a validation failed, e.g. fields[&quot;firstname&quot;] = [&quot;to_long&quot;, &quot;blacklisted&quot;]
    /// </summary>
    [JsonProperty("fields")]
    public Dictionary<string, List<string>> Fields { get; set; }

    /// <summary>
    /// Builds one readable line from the error reply. For example, Message "Validation failed",
    /// Code 400, Description "Bad input" and Fields {"firstname": ["too_long", "blacklisted"]} give
    /// "Validation failed (400): Bad input Field firstname: too_long blacklisted".
    /// </summary>
    public override string ToString()
    {
      // Starts empty so the result ends right after Description when there are no field errors.
      string errors = "";
      // Fields is absent for non-validation errors, so a null dictionary is skipped.
      if (Fields != null)
      {
        // Field order follows the dictionary's enumeration order.
        foreach (var field in Fields.Keys)
        {
          // Each list in Fields must be non-null here, because Count is read on it next.
          List<string> fieldErrors = Fields[field];
          // Fields with an empty error list are left out of the output.
          if (fieldErrors.Count > 0)
          {
            // Errors for one field are joined with a single space.
            string fieldJoined = string.Join(" ", fieldErrors);
            // Each field block begins with a space, which separates it from Description or from
            // the previous field.
            errors += $" Field {field}: {fieldJoined}";
          }
        }
      }

      // A null Code prints as "()", because interpolating a null int? yields an empty string.
      return $"{Message} ({Code}): {Description}{errors}";
    }
  }

  /// <summary>
  /// A DTO class that represents a response to an error from the Platform Backend API.
  /// </summary>
  public class ErrorResponseDto
  {
    /// <summary>
    /// Data about the error
    /// </summary>
    [JsonProperty("error")]
    public ErrorResponseDtoData Error { get; set; }

    /// <summary>
    /// Requires Error to be set. A reply without an "error" object makes this call throw.
    /// </summary>
    public override string ToString()
    {
      // The text comes entirely from ErrorResponseDtoData.ToString.
      return Error.ToString();
    }
  }
}
