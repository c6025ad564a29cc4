/*
 * Marks a client error that the Geometry Backend reports with the SdRateLimitErrorGeneric code.
 * Each constructor just forwards to GeometryBackendClientError, so catching that base type also
 * catches rate limiting.
 */
using ElviDex.SDK.GeometryBackend.DTO;
using System.Net.Http;

namespace ElviDex.SDK.GeometryBackend
{
  /// <summary>
  /// Exception for when a ElviDex client API client error is of type SdRateLimitErrorGeneric.
  /// </summary>
  public class GeometryBackendRateLimitExceededError : GeometryBackendClientError
  {
    public GeometryBackendRateLimitExceededError(string message) : base(message) { }
    public GeometryBackendRateLimitExceededError(string message, HttpResponseMessage httpResponseMessage) : base(message, httpResponseMessage) { }
    public GeometryBackendRateLimitExceededError(GeometryBackendErrorResponseDto response) : base(response) { }
    /// <summary>
    /// This is the shape used when mapping errors: the parsed error body plus the raw response.
    /// </summary>
    public GeometryBackendRateLimitExceededError(GeometryBackendErrorResponseDto response, HttpResponseMessage httpResponseMessage) : base(response, httpResponseMessage) { }
  }
}
